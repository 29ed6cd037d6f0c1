/*
 * Tests for Career cover the following: a catalogue lookup, advancing through levels, changing
 * career for XP, the halved price once a level is complete, and extra skills in the creator's
 * skill choice. The first test builds a bare Character and looks the career up directly. The
 * others start from Make.Character, a Human Reiklander in a given career holding a given XP. Every
 * test makes its own character, so nothing carries from one to the next.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class CareerTests
    {
        [Fact]
        public void LookupGivesTheCareerAtItsFirstLevel()
        {
            // A bare character is enough for a lookup; nothing is added to it here.
            var character = new Character("tester");
            var soldier = Career.Lookup(character, "Soldier");

            // Level 0 is the first of the four level names, and its status prints as Silver 1.
            Assert.Equal((Class.Warriors, 0, "Recruit"), (soldier.Class, soldier.Level, soldier.LevelNames[0]));
            Assert.Equal("Silver 1", soldier.CurrentStatus.ToString());
            Assert.Equal(new[] { "WS", "T", "WP" }, soldier.AvailableCharacteristic);
            // Level 0 of Soldier has eight skill groups, and the eighth group holds two skills.
            Assert.Equal(8, soldier.Skills[0].Count);
            Assert.Equal(2, soldier.Skills[0][7].Count);
            // Every skill the career offers records the career's name as its source and the
            // looking-up character as its parent.
            Assert.All(soldier.AvailableSkills, x => Assert.Equal(("Soldier", character), (x.SourceName, x.Parent)));
            Assert.Equal(new[] { "Dagger", "Leather Breastplate" }, soldier.Trappings[0].Select(x => x.Name));
            Assert.All(soldier.Trappings[0], x => Assert.Same(character, x.Parent));
            Assert.Equal(4, soldier.AvailableTalents.Count);
            // An unknown career name throws rather than giving null.
            Assert.Throws<KeyNotFoundException>(() => Career.Lookup(character, "Pirate"));
        }

        [Fact]
        public void LevellingOpensTheNextLevel()
        {
            // Defaults give a Soldier with 0 XP; ForceAdvance moves up a level without charging
            // XP.
            var character = Make.Character();
            var career = character.Career;
            // Heal is not among level 0's skills but is offered once level 2 is reached.
            Assert.False(career.SkillIsAvailable("Heal", ""));
            career.ForceAdvance();
            career.ForceAdvance();

            // After two advances the status is Silver 5, against Silver 1 at level 0.
            Assert.Equal("Silver 5", career.CurrentStatus.ToString());
            Assert.True(career.CharacteristicIsAvailable("I"));
            Assert.True(career.SkillIsAvailable("Heal", ""));
            Assert.Contains(career.AvailableTalents, x => x.Name == "Unshakable");
            career.ForceAdvance();
            career.ForceAdvance();
            // Four advances from level 0 end at 3, the last of four levels, so the fourth advance
            // changes nothing.
            Assert.Equal(3, career.Level);
        }

        [Fact]
        public void ChangingCareerAddsToThePathAndIsPaid()
        {
            // A Soldier holding 250 XP.
            var character = Make.Character("Soldier", 250);
            var thief = Career.Lookup(character, "Thief");
            // While the Soldier's level is incomplete, changing career costs 200.
            Assert.Equal(200, thief.CostToAddToCharacter);
            thief.AddToCharacter();

            // The path now has two entries, indexed 0 and 1.
            Assert.Equal(new[] { 0, 1 }, character.CareerPath.Select(x => x.index));
            Assert.Same(thief, character.Career);
            // 250 - 200 = 50 XP left.
            Assert.Equal(50, character.XpCurrent);
            // With only 50 XP left, adding Noble does not go through, so Thief stays the career.
            Career.Lookup(character, "Noble").AddToCharacter();
            Assert.Equal("Thief", character.Career.MainName);
        }

        [Fact]
        public void ACompletedLevelHalvesTheCost()
        {
            var character = Make.Character();
            var career = character.Career;
            // Each level-0 characteristic gets five forced advances.
            career.AvailableCharacteristic.ForEach(x => Enumerable.Range(0, 5).ToList().ForEach(_ => character.GetCharacteristic(x).ForceAdvance()));
            // The first skill of every level-0 group gets five forced advances.
            career.Skills[0].ForEach(group => Enumerable.Range(0, 5).ToList().ForEach(_ => group[0].ForceAddToCharacter()));
            // Advancing still costs the full 200 because no talent has been taken yet.
            Assert.Equal(200, career.CostToAdvance);

            // Taking Marksman completes level 0, which halves both prices: advancing 200 → 100,
            // and changing to Thief 200 → 100.
            Talent.Lookup(character, "Marksman")[0].ForceAddToCharacter();
            Assert.Equal(100, career.CostToAdvance);
            Assert.Equal(100, Career.Lookup(character, "Thief").CostToAddToCharacter);
        }

        [Fact]
        public void ExtraSkillsAreAvailableAndStandApartInTheChoice()
        {
            // The seed 2 makes the random stages repeat the same choices on every run.
            var speciesStage = CharacterCreator.CharacterBuilder("u", 2);
            var allocation = speciesStage.Human().Career("Soldier").SetCharacteristics(new int[10]).ExtraPointsAllocate(0)
                .RandomSkillAllocation().RandomSkillAllocation().RandomTalents().RandomRandomTalents();
            // The rows are read before any extra skill exists, so they give the baseline count.
            allocation.AvailableSkills(out string[][] before);
            var career = allocation.AllocateSkills(new (string, int)[0]).RandomTalent().RandomCharacteristics().RandomWealth()
                .RandomName().RandomAge().RandomHeight().RandomHairColor().RandomEyeColor().Create().Career;
            // Extra skills are added to the created character's career, and the earlier allocation
            // stage sees them too.
            career.ExtraSkills.AddRange(new[] { "Athletics", "Pick Lock" });
            allocation.AvailableSkills(out string[][] rows);

            Assert.True(career.SkillIsAvailable("Pick Lock", ""));
            Assert.Equal(before.Length + 2, rows.Length);
            // The first eight rows are the eight level-0 groups; Athletics appears in none of them
            // and only in its own row 8.
            Assert.DoesNotContain(rows.Take(8), row => row.Contains("Athletics"));
            Assert.Equal(new[] { "Athletics" }, rows[8]);
        }
    }
}
