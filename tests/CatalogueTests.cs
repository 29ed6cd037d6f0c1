/*
 * Checks that the built-in catalogues are complete and consistent: every species in the random
 * species table, every career at its top level, every random-talent roll from 1 to 100, and the
 * spell and prayer lists. Each check builds a throwaway Character so that lookups have a parent to
 * attach to.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    /// <summary>
    /// Every name that the species and careers give must resolve, and every table must reach its
    /// die's top, or a roll or a lookup fails during creation.
    /// </summary>
    public class CatalogueTests
    {
        /// <summary>
        /// Yields one theory case per row of the random species table, using the row's name item.
        /// </summary>
        public static TheoryData<string> SpeciesNames = new TheoryData<string>(Species.RandomSpeciesTable.Select(x => x.Item2));

        [Theory]
        [MemberData(nameof(SpeciesNames))]
        public void EverySpeciesTableHolds(string name)
        {
            var character = new Character("tester");
            // The lookup is given the upper-cased name, yet SpeciesName comes back as the table
            // spells it.
            var species = Species.Lookup(character, name.ToUpper());
            species.ForceAddToCharacter();

            Assert.Equal(name, character.Species.SpeciesName);
            // Forcing the species in copies its base characteristics, in order, into the starting
            // values.
            Assert.Equal(species.BaseCharacteristics, character.Characteristics.Select(x => x.StartingValue.Value));
            Assert.Equal(12, species.StartingSkills.Length);
            Assert.NotEmpty(species.StartingTalents);
            // The career roll bounds must already be in ascending order.
            Assert.True(species.AvailableCareers.Select(x => x.Item2).SequenceEqual(species.AvailableCareers.Select(x => x.Item2).OrderBy(x => x)));
            Assert.Equal(100, species.MaxRoll);
            Assert.True(species.AvailableCareers.Select(x => x.Item1.MainName).Distinct().Count() >= 3);
            // The hair and eye colour tables must end at 20.
            Assert.Equal(20, species.HairColor.Last().Item1);
            Assert.Equal(20, species.EyeColor.Last().Item1);
            // Walk is twice the species' Movement.
            Assert.Equal(species.Movement * 2, character.Walk);
        }

        [Fact]
        public void EveryCareerLevelResolves()
        {
            var character = new Character("tester");
            var careers = Career.GetAllCareerLocal(character).ToList();
            // Every Class value must be used by at least one career.
            Assert.Equal(Enum.GetValues<Class>().OrderBy(x => x), careers.Select(x => x.Class).Distinct().OrderBy(x => x));
            foreach (var career in careers)
            {
                Assert.Equal(4, career.LevelNames.Length);
                // Setting Level straight to 3 makes the career report its lists as of its top
                // level.
                career.Level = 3;
                // At level 3 the career offers six distinct characteristics.
                Assert.Equal(6, career.AvailableCharacteristic.Distinct().Count());
                // Assert.All passes only if GetCharacteristic accepts every short name without
                // throwing.
                Assert.All(career.AvailableCharacteristic, x => character.GetCharacteristic(x));
                Assert.All(career.Skills, level => Assert.All(level, group => Assert.NotEmpty(group)));
                // The four levels together list sixteen talents.
                Assert.Equal(16, career.LevelTalents.SelectMany(x => x).Count());
                Assert.NotEmpty(career.AvailableTalents);
                // Each level's trapping names must all become built trappings, one for one.
                Assert.All(career.LevelTrappings.Zip(career.Trappings), x => Assert.Equal(x.First.Length, x.Second.Count));
            }
        }

        [Fact]
        public void EveryRandomTalentRowResolves()
        {
            var character = new Character("tester");
            // Every roll from 1 to 100 must give at least one talent.
            for (int roll = 1; roll <= 100; roll++)
            {
                Assert.NotEmpty(Talent.RandomTalent(character, roll));
            }
        }

        [Fact]
        public void EveryLoreAndGodHasMagic()
        {
            var spells = Spell.GetAllSpellsLocal();
            Assert.All(Enum.GetValues<SpellLore>(), lore => Assert.Contains(spells, x => x.Lore == lore));
            // At least one spell name is shared by several spells, as Bolt is in the magic tests.
            Assert.Contains(spells.GroupBy(x => x.Name), x => x.Count() > 1);
            Assert.All(Enum.GetValues<Gods>(), god => Assert.Contains(Prayer.GetAllPrayersLocal(), x => x.God == god));
        }
    }
}
