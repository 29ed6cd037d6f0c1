/*
 * Tests characteristics in four areas: XP-paid advances that only the career's characteristics may
 * take, the advance cost table, wounds and encumbrance derived from bonuses, and the caps on
 * Fortune and Resolve.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class CharacteristicTests
    {
        [Fact]
        public void AdvancingIsPaidAndOnlyForTheCareersCharacteristics()
        {
            var character = Make.Character("Soldier", 60);
            var ws = character.GetCharacteristic("WS");
            // At 0 advances each step costs 25, so two advances take 60 to 10 and raise WS from 20
            // to 22.
            ws.Advance();
            ws.Advance();
            Assert.Equal(22, ws.CurrentValue);
            Assert.Equal(10, character.XpCurrent);

            var intelligence = character.GetCharacteristic("Int");
            // Int is not a level-0 Soldier characteristic, so it cannot be bought, but
            // ForceAdvance still raises it by one.
            Assert.False(intelligence.CanAdvance);
            intelligence.ForceAdvance();
            Assert.Equal(21, intelligence.CurrentValue);
        }

        [Theory]
        [InlineData(0, 25)]
        [InlineData(5, 30)]
        [InlineData(70, 520)]
        public void AdvanceCostFollowsTheTable(int advances, int cost)
        {
            var ws = Make.Character().GetCharacteristic("WS");
            // Advances are set directly, since the cost depends only on their count: 0 costs 25, 5
            // costs 30, 70 costs 520.
            ws.Advances.Value = advances;
            Assert.Equal(cost, ws.CostToAdvance);
        }

        [Fact]
        public void BonusesDriveWoundsAndEncumbrance()
        {
            var character = Make.Character();
            // The default character gives 2 + 2×2 + 2 = 8 wounds and 2 + 2 = 4 encumbrance.
            Assert.Equal(8, character.MaxWounds);
            Assert.Equal(4, character.MaxEncumbrance);

            character.GetCharacteristic("S").StartingValue.Value = 35;
            character.GetCharacteristic("T").StartingValue.Value = 47;
            // T 47 gives a bonus of 4, its tens digit; S 35 gives 3.
            Assert.Equal(4, character.GetCharacteristicBonus("T"));
            // The "TB" shorthand reaches the same bonus through the OrDefault lookup.
            Assert.Equal(4, character.GetCharacteristicBonusOrDefault("TB"));
            // SB 3 + twice TB 4 + WPB 2 gives 13 wounds; SB 3 + TB 4 gives 7 encumbrance.
            Assert.Equal(3 + 8 + 2, character.MaxWounds);
            Assert.Equal(7, character.MaxEncumbrance);

            character.MaxWounds = 20;
            Assert.Equal(20, character.MaxWounds);
            // Wounds cannot exceed MaxWounds, so 30 is held at the set 20.
            character.Wounds = 30;
            Assert.Equal(20, character.Wounds);
        }

        [Fact]
        public void FortuneAndResolveAreCapped()
        {
            var character = Make.Character();
            character.Fortune = 10;
            character.Resolve = 10;
            // Setting 10 is held down to caps of 2 and 1.
            Assert.Equal((2, 1), (character.Fortune, character.Resolve));

            Talent.Lookup(character, "Luck")[0].ForceAddToCharacter();
            Talent.Lookup(character, "Strong-minded")[0].ForceAddToCharacter();
            character.Fortune = 10;
            character.Resolve = 10;
            // Luck raises the Fortune cap by one and Strong-minded the Resolve cap by one.
            Assert.Equal((3, 2), (character.Fortune, character.Resolve));
        }
    }
}
