/*
 * Tests how skills are found, bought, advanced and valued on a character. Lookup turns a written
 * skill string into Skill rows. AddToCharacter and Advance then charge XP, while the Force
 * variants skip payment, and the value tests combine advances with Effect modifiers.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class SkillTests
    {
        [Fact]
        public void LookupTakesEveryForm()
        {
            var character = Make.Character();
            Assert.Equal("", Assert.Single(Skill.Lookup(character, "Athletics")).Specialisation);
            Assert.Equal("Basic", Assert.Single(Skill.Lookup(character, "Melee (Basic)")).Specialisation);
            // A bracketed list splits on commas and "or" and keeps the written order; the next
            // line shows that spaces around entries are trimmed.
            Assert.Equal(new[] { "Tilean", "Classical", "Battle" }, Skill.Lookup(character, "Language (Tilean, Classical or Battle)").Select(x => x.Specialisation));
            Assert.Equal(new[] { "Tilean", "Battle" }, Skill.Lookup(character, "Language (Tilean , Battle )").Select(x => x.Specialisation));
            // "(any)" expands to every Melee specialisation, which gives eight rows.
            Assert.Equal(8, Skill.Lookup(character, "Melee (any)").Count);
            // The optional second argument becomes each row's SourceName.
            Assert.All(Skill.Lookup(character, "Stealth (any)", "Thief"), x => Assert.Equal(("Thief", character), (x.SourceName, x.Parent)));
            // An unknown specialisation throws rather than returning an empty list.
            Assert.Throws<KeyNotFoundException>(() => Skill.Lookup(character, "Melee (Spoon)"));
        }

        [Fact]
        public void AddingAndAdvancingIsPaidAndNeedsTheCareer()
        {
            // Adding Language (Battle) and one Athletics advance each cost 10 of these 20 XP.
            var character = Make.Character("Soldier", 20);
            var battle = Skill.Lookup(character, "Language (Battle)")[0];
            var lockPicking = Skill.Lookup(character, "Pick Lock")[0];

            Assert.False(lockPicking.CanAddToCharacter);
            battle.AddToCharacter();
            Assert.Equal(1, character.GetSkill("Language", "Battle").Advancements.Value);
            Assert.Equal(10, character.XpCurrent);
            Assert.False(battle.CanAddToCharacter);

            var athletics = character.GetSkill("Athletics", "");
            athletics.Advance();
            // With 0 XP left after the first advance, this second call changes nothing, so
            // spending stops at 20.
            athletics.Advance();
            Assert.Equal(1, athletics.Advancements.Value);
            Assert.Equal(0, character.XpCurrent);
            Assert.Equal(20, character.XpSpent);
        }

        [Theory]
        [InlineData(4, 10)]
        [InlineData(5, 15)]
        [InlineData(70, 440)]
        public void AdvanceCostFollowsTheTable(int advances, int cost)
        {
            var skill = Make.Character().GetSkill("Cool", "");
            skill.Advancements.Value = advances;
            Assert.Equal(cost, skill.CostToAdvance);
        }

        [Fact]
        public void CurrentValueAddsAdvancesAndEffects()
        {
            var character = Make.Character();
            var athletics = character.GetSkill("Athletics", "");
            athletics.ForceAdvance();
            Assert.Equal(21, athletics.CurrentValue);

            character.AddEffectRange(new[]
            {
                new Effect(false, false, "Athletics TotalModifier", 9, "test"),
                new Effect(false, false, "Athletics PercentageModifier", 50, "test"),
            });
            // 45 matches the flat bonus applied before the percentage: (21 + 9) × 1.5.
            Assert.Equal(45, athletics.CurrentValue);
        }

        [Fact]
        public void AdvancingACareerSkillTellsTheCareer()
        {
            var character = Make.Character();
            var drum = Skill.Lookup(character, "Play (Drum)", "Soldier")[0];
            drum.ForceAddToCharacter();
            drum.ForceAdvance();
            Skill.Lookup(character, "Play (Fife)", "Soldier")[0].ForceAddToCharacter();

            // Drum, which was added first and advanced, stays recorded after Fife is added, and
            // the name has no space before the bracket.
            Assert.Equal("Play(Drum)", character.Career.MainSkillName);
            Assert.True(drum.IsCareerMainSkill);
        }
    }
}
