/*
 * Drives CharacterCreator's staged builder end to end, where each call returns the object for the
 * next stage. One test makes only explicit choices; another takes the random calls and checks the
 * XP they pay. Other tests check that unknown names throw at each stage, that BuildRandom repeats
 * itself for a seed, and that the final stage can spend XP and change career after Create. The
 * last test prints a character through Tester and reads it back as JSON.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class CreationTests
    {
        [Fact]
        public void BuilderReachesCreateThroughTheChoosingCalls()
        {
            // The seed given to CharacterBuilder makes every later random step repeatable.
            var character = CharacterCreator.CharacterBuilder("u", 3)
                .SelectSpecies("Dwarf")
                .Career("Soldier")
                .SetCharacteristics(new[] { 40, 30, 35, 42, 30, 25, 33, 31, 45, 22 })
                .ExtraPointsAllocate(1)
                .SelectSkills(new[] { "Cool", "Endurance", "Evaluate" })
                .SelectSkills(new[] { "Intimidate", "Lore (Dwarfs)", "Trade (Smith)" })
                .SelectTalents(new[] { "Magic Resistance", "Night Vision", "Read/Write", "Strong-minded", "Sturdy" })
                .SelectRandomTalents(new string[0])
                .AllocateSkills(new[] { ("Athletics", 10), ("Climb", 5), ("Cool", 5), ("Dodge", 5), ("Endurance", 5), ("Language(Battle)", 5), ("Melee(Basic)", 5) })
                .SelectTalent("Warrior Born")
                .SelectCharacteristics(new[] { ("WS", 3), ("T", 2) })
                .SetWealth(1, 2, 3)
                .SetName("Grom")
                .SetAge(50)
                .SetHeight(5, 10)
                .SetHairColor("Black")
                .SetEyeColor("Brown")
                .Create();

            Assert.Equal("Dwarf", character.Species.SpeciesName);
            Assert.Equal("Soldier", character.Career.MainName);
            Assert.Equal(48, character.GetCharacteristic("WS").CurrentValue);
            // T is the set 42 plus its 2 chosen advances.
            Assert.Equal(44, character.GetCharacteristic("T").CurrentValue);
            Assert.Equal((1, 3), (character.Fate, character.Resilience));
            // Lore (Dwarfs) gets 5 from the second skill list alone, so Cool's 8 is 3 from the
            // first list plus 5 from the allocation; Athletics has only its allocated 10.
            Assert.Equal(8, character.GetSkill("Cool", "").Advancements.Value);
            Assert.Equal(5, character.GetSkill("Lore", "Dwarfs").Advancements.Value);
            Assert.Equal(10, character.GetSkill("Athletics", "").Advancements.Value);
            Assert.True(character.HasTalent("Strong-minded") && character.HasTalent("Warrior Born"));
            // SetWealth takes three coin counts and stores their single copper total.
            Assert.Equal(Trapping.MoneyConverter(1, 2, 3), character.Money);
            // 5 feet 10 inches is 70 inches × 2.54 = 177.8, stored as 177.
            Assert.Equal(("Grom", 50, 177, "Black", "Brown"), (character.Name, character.Age, character.Height, character.Hair, character.Eyes));
            Assert.Equal("5'10\"", character.GetHeight);
            Assert.Equal(15, character.MaxWounds);
            // A new character starts at full wounds.
            Assert.Equal(character.MaxWounds, character.Wounds);
        }

        [Fact]
        public void BuilderReachesCreateThroughTheRandomCalls()
        {
            var speciesStage = CharacterCreator.CharacterBuilder("u", 5);
            // RandomSpecies only reports a rolled name; the stage stays put until SelectSpecies
            // takes that name.
            speciesStage.RandomSpecies(out string rolledSpecies);
            var careerStage = speciesStage.SelectSpecies(rolledSpecies);
            careerStage.RandomCareer(out string[] careers);
            // A second RandomCareer call raises the career offer from one to three.
            careerStage.RandomCareer(out careers);
            var characteristics = careerStage.Career(careers[1]);
            characteristics.RolledCharacteristics(out int[] rolls);
            // Passing back the rolls read through the out overload keeps the same values in the
            // character.
            var randomTalents = characteristics.RolledCharacteristics(rolls)
                .RandomExtraPointsAllocation()
                .RandomSkillAllocation()
                .RandomSkillAllocation()
                .RandomTalents();
            randomTalents.AvailableTalents(out Talent[][] rows);
            // Choose takes one flag per talent in each row; here only the first talent of every
            // row is marked.
            var cosmetic = randomTalents.Choose(rows.Select(x => x.Select((_, i) => i == 0).ToArray()).ToArray())
                .EvenSkillAllocation()
                .RandomTalent()
                .RandomCharacteristics()
                .RandomWealth()
                .EnterCosmeticSimultainusly();
            cosmetic.RandomName();
            cosmetic.RandomAge();
            cosmetic.RandomHeight();
            cosmetic.RandomHairColor();
            cosmetic.RandomEyeColor();
            var character = cosmetic.GoToFinal().Create();

            Assert.Equal(rolledSpecies, character.Species.SpeciesName);
            Assert.Equal(3, careers.Distinct().Count());
            Assert.Equal(careers[1], character.Career.MainName);
            // 20 for the rolled species, 25 for one of three careers, 50 for the rolled characteristics.
            Assert.Equal(95, character.XpCurrent);
            // The first talent of every offered row was chosen, so each must now be held.
            Assert.All(rows, row => Assert.Contains(character.Talents, t => t.Name == row[0].Name));
            // EvenSkillAllocation gives at least 5 advances to the first skill of every level-0
            // group.
            Assert.All(character.Career.Skills[0], group => Assert.True(character.GetSkill(group[0].Name, group[0].Specialisation).Advancements >= 5));
            Assert.False(string.IsNullOrEmpty(character.Name + character.Hair + character.Eyes));
            Assert.True(character.Age >= 15 && character.Height > 90);
        }

        [Fact]
        public void NamesThatNoCatalogueHoldsThrow()
        {
            // Each stage throws KeyNotFoundException for a name its catalogue lacks; allocating to
            // a skill outside the offered ones throws ArgumentException instead.
            Assert.Throws<KeyNotFoundException>(() => CharacterCreator.CharacterBuilder("u").SelectSpecies("Orc"));
            Assert.Throws<KeyNotFoundException>(() => CharacterCreator.CharacterBuilder("u").Human().Career("Pirate"));
            var skills = CharacterCreator.CharacterBuilder("u", 1).Human().Career("Soldier").SetCharacteristics(new int[10]).ExtraPointsAllocate(0);
            Assert.Throws<KeyNotFoundException>(() => skills.SelectSkills(new[] { "Juggling" }));
            var talents = skills.RandomSkillAllocation().RandomSkillAllocation();
            Assert.Throws<KeyNotFoundException>(() => talents.SelectTalents(new[] { "Flight" }));
            var allocation = talents.RandomTalents().RandomRandomTalents();
            Assert.Throws<ArgumentException>(() => allocation.AllocateSkills(new[] { ("Pick Lock", 5) }));
        }

        [Fact]
        public void BuildRandomGivesTheSameCharacterForTheSameSeed()
        {
            // Two builds from seed 7 must agree on everything that Describe gathers.
            var first = CharacterCreator.BuildRandom("u", 7);
            var second = CharacterCreator.BuildRandom("u", 7);

            // Joining all observable parts into one string makes any difference fail a single
            // equality check.
            string Describe(Character c) => string.Join(";", c.Species.SpeciesName, c.Career.MainName, c.Name, c.Age, c.Height, c.Hair, c.Eyes, c.Money, c.Fate, c.Resilience, c.XpCurrent,
                string.Join(",", c.Characteristics.Select(x => x.ShortName + x.CurrentValue)),
                string.Join(",", c.Skills.Select(x => x + x.Advancements.Value.ToString())),
                string.Join(",", c.Talents.Select(x => x.Name + x.TimesTaken)),
                string.Join(",", c.Trappings.Select(x => x.Name)));
            Assert.Equal(Describe(first), Describe(second));

            Assert.Equal(10, first.Characteristics.Count);
            Assert.Contains(first.Species.StartingSkills, s => first.HasAdvancedSkill(s.Name, s.Specialisation));
            Assert.Contains(first.Career.AvailableSkills, s => first.HasAdvancedSkill(s.Name, s.Specialisation));
            Assert.NotEmpty(first.Talents);
            Assert.NotEmpty(first.Trappings);
            Assert.True(first.Money > 0);
            Assert.False(string.IsNullOrEmpty(first.Name + first.Hair + first.Eyes));
            Assert.True(first.Age > 0 && first.Height > 0);
            Assert.Equal(first.MaxWounds, first.Wounds);
        }

        [Fact]
        public void SuperRandomCareerGivesACareerWithItsTrappingsAndTheBonus()
        {
            var character = CharacterCreator.CharacterBuilder("u", 9).Halfling().SuperRandomCareer().RandomCharacteristics().RandomExtraPointsAllocation()
                .RandomSkillAllocation().RandomSkillAllocation().RandomTalents().RandomRandomTalents().RandomSkillAllocation().RandomTalent()
                .RandomCharacteristics().RandomWealth().RandomName().RandomAge().RandomHeight().RandomHairColor().RandomEyeColor().Create();

            Assert.Contains(character.Career.MainName, Career.GetAllCareerLocal(null).Select(x => x.MainName));
            // Only the 50 XP bonus for rolled characteristics applies here; this path pays no
            // species or career bonus.
            Assert.Equal(50, character.XpCurrent);
            Assert.All(character.Career.Trappings[0], t => Assert.Contains(character.Trappings, x => x.Name == t.Name));
            // Besides the career's trappings, the character also holds a Pouch.
            Assert.Contains(character.Trappings, x => x.Name == "Pouch");
        }

        [Fact]
        public void FinalStagePaysEachStepInXp()
        {
            // The final stage is kept after Create because its XP methods act on the character it
            // created.
            var final = CharacterCreator.CharacterBuilder("u", 4).Human().Career("Soldier").SetCharacteristics(Enumerable.Repeat(30, 10).ToArray())
                .ExtraPointsAllocate(0).RandomSkillAllocation().RandomSkillAllocation().RandomTalents().RandomRandomTalents()
                .EvenSkillAllocation().SelectTalent("Diceman").RandomCharacteristics().SetWealth(0, 0, 0).SetName("A").SetAge(20)
                .SetHeight(170).SetHairColor("Red").SetEyeColor("Blue");
            var character = final.Create();

            final.AddXP(1000);
            Assert.Equal(1000, character.XpCurrent);

            final.SpendXPOnSkills(300);
            // Skill spending stops at most 40 short of the budget.
            Assert.InRange(character.XpSpent, 300 - 40, 300);
            int afterSkills = character.XpSpent;

            int talents = character.Talents.Sum(x => x.TimesTaken);
            final.SpendXPOnTalents(300);
            Assert.InRange(character.XpSpent - afterSkills, 200, 300);
            // 200 to 300 XP spent on talents buys at least two more talent takings.
            Assert.True(character.Talents.Sum(x => x.TimesTaken) >= talents + 2);
            afterSkills = character.XpSpent;

            // The level is not complete, so moving up is paid as a career change.
            final.LvlCareer();
            Assert.Equal(1, character.Career.Level);
            // Moving up the incomplete level costs 200, the same as a career change.
            Assert.Equal(afterSkills + 200, character.XpSpent);

            final.ChangeToCareer("Thief");
            Assert.Equal("Thief", character.Career.MainName);
            // Changing to Thief costs a further 200.
            Assert.Equal(afterSkills + 400, character.XpSpent);

            final.SpendXP();
            // SpendXP keeps buying until less than 25 remains, the lowest cost in the
            // characteristic table.
            Assert.True(character.XpCurrent < 25);
            // Spent plus current still equals the 1000 granted, so no XP is lost or created.
            Assert.Equal(1000, character.XpSpent + character.XpCurrent);
        }

        [Fact]
        public void TesterPrintsACharacterAndReadsItBack()
        {
            var output = new StringWriter();
            // Console output is redirected to capture Tester's JSON; the finally block restores it
            // even if Test throws.
            var console = Console.Out;
            Console.SetOut(output);
            try { Tester.Test(); }
            finally { Console.SetOut(console); }

            // Json.NET must be able to read the printed character back as a Character.
            var read = Newtonsoft.Json.JsonConvert.DeserializeObject<Character>(output.ToString());
            Assert.Equal("Human", read.Species.SpeciesName);
            Assert.Equal(20, read.Characteristics[0].StartingValue.Value);
        }
    }
}
