/*
 * Tests money, which is a single copper total with gold, silver and copper as views of it, and
 * starting wealth, which the career's status decides.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class MoneyTests
    {
        [Fact]
        public void CoinsAreViewsOfOneCopperTotal()
        {
            var character = Make.Character();
            character.Money = 500;
            // 500 copper is 2 gold (480 at 240 each), 1 silver (12) and 8 copper.
            Assert.Equal((2, 1, 8), (character.Gold, character.Silver, character.Copper));
            character.Silver = 3;
            character.Gold = 0;
            // Setting silver to 3 and gold to 0 leaves 36 + 8 = 44 copper.
            Assert.Equal(44, character.Money);
            character.Money = -5;
            // A negative total is held at 0.
            Assert.Equal(0, character.Money);
        }

        [Theory]
        [InlineData("Noble", 240, 240)]
        [InlineData("Thief", 2, 20)]
        [InlineData("Soldier", 12, 120)]
        public void StartingWealthFollowsTheCareersStatus(string career, int least, int most)
        {
            // The fixed seed 6 makes each career's roll repeatable.
            var character = CharacterCreator.CharacterBuilder("u", 6).Human().Career(career).SetCharacteristics(Enumerable.Repeat(30, 10).ToArray()).ExtraPointsAllocate(0)
                .RandomSkillAllocation().RandomSkillAllocation().RandomTalents().RandomRandomTalents().RandomSkillAllocation()
                .RandomTalent().RandomCharacteristics().RandomWealth().RandomName().RandomAge().RandomHeight().RandomHairColor().RandomEyeColor().Create();
            // Noble always gives exactly 240. Thief gives 2 to 20 copper. Soldier at Silver 1
            // gives 12 to 120 copper, which is one to ten silver.
            Assert.InRange(character.Money, least, most);
        }
    }
}
