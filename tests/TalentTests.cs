/*
 * Tests talent lookup, random rolls, paid retakes and the effects each take applies. Lookup
 * matches names without regard to case and expands "or" and "(any)". RandomTalent maps a roll to
 * talent rows, and each take through AddToCharacter or Advance costs more XP until Max is reached.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class TalentTests
    {
        [Fact]
        public void LookupAndRandomTalentFindTheRows()
        {
            var character = Make.Character();
            Assert.Equal("Acute Sense (Sight)", Assert.Single(Talent.Lookup(character, "acute sense (sight)")).Name);
            Assert.Equal(new[] { "Savvy", "Suave" }, Talent.Lookup(character, "Savvy or Suave").Select(x => x.Name));
            // "(any)" gives one row per Acute Sense specialisation, five here.
            Assert.Equal(5, Talent.Lookup(character, "Acute Sense (any)").Count);
            Assert.Throws<KeyNotFoundException>(() => Talent.Lookup(character, "Flight"));

            // A roll of 1 returns five rows, while rolls of 4 and 100 each map to a single talent.
            Assert.Equal(5, Talent.RandomTalent(character, 1).Count);
            Assert.Equal("Ambidextrous", Assert.Single(Talent.RandomTalent(character, 4)).Name);
            Assert.Equal("Warrior Born", Assert.Single(Talent.RandomTalent(character, 100)).Name);
            Assert.All(Talent.RandomTalent(character, 50), x => Assert.Same(character, x.Parent));
        }

        [Fact]
        public void TakingAndRetakingIsPaidUpToMax()
        {
            var character = Make.Character("Soldier", 1000);
            var diceman = Talent.Lookup(character, "Diceman")[0];
            Assert.Equal(2, diceman.Max);

            diceman.AddToCharacter();
            // The first take costs 100 XP and the second costs 200, leaving 700 of the 1000.
            Assert.Equal(900, character.XpCurrent);
            Talent.Lookup(character, "Diceman")[0].Advance();
            Assert.Equal(700, character.XpCurrent);
            Assert.Equal(2, character.GetTalent("Diceman").TimesTaken);

            Assert.False(diceman.CanAdvance);
            // At Max the call is ignored and no XP is taken.
            diceman.Advance();
            Assert.Equal(700, character.XpCurrent);
            Assert.False(Talent.Lookup(character, "Savant (History)")[0].CanAddToCharacter);
        }

        [Fact]
        public void EachTakeAddsTheTalentsEffects()
        {
            var character = Make.Character();
            Talent.Lookup(character, "Warrior Born")[0].ForceAddToCharacter();
            Assert.Equal(25, character.GetCharacteristic("WS").CurrentValue);

            Talent.Lookup(character, "Hardy")[0].ForceAddToCharacter();
            Assert.Equal(10, character.MaxWounds);
            // A second take of Hardy raises MaxWounds from 10 to 12, but Hardy stays a single
            // entry in Talents.
            Talent.Lookup(character, "Hardy")[0].ForceAddToCharacter();
            Assert.Equal(12, character.MaxWounds);
            Assert.Single(character.Talents, x => x.Name == "Hardy");
        }
    }
}
