/*
 * Tests the Effects system through several cases. Armour penalties reach skills only while the
 * armour is equipped, Practical lifts a penalty, and a shield quality sets a value. Effects can be
 * added, modified and removed, with each change issuing a new effect ID. An effect reaches names
 * either exactly or word by word, and set effects apply before additive ones.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class EffectTests
    {
        [Fact]
        public void ArmourPenaltiesReachSkillsAndShieldSetsAValue()
        {
            var character = Make.Character();
            var coif = Trapping.GetAllTrappingsLocal(character).First(x => x.Name == "Mail Coif");
            coif.ForceAddToCharacter();
            coif.Equip();
            // The equipped Mail Coif takes Stealth Rural from 20 to 10 and Perception from 20 to
            // 18.
            Assert.Equal(10, character.GetSkill("Stealth", "Rural").CurrentValue);
            Assert.Equal(18, character.GetSkill("Perception", "").CurrentValue);

            coif.DeEquip();
            // After unequipping, another Stealth specialisation reads the full 20, so the penalty
            // is gone.
            Assert.Equal(20, character.GetSkill("Stealth", "Urban").CurrentValue);

            // Practical lifts a penalty up to zero, not past it.
            var hood = Trapping.CreateArmor(character, "Hood", 1, 0, 0, Rarity.Common, EquipLocations.Head, "Light Armor", new[] { Quality.Practical },
                penalties: new Effects { new Effect(false, false, "Stealth TotalModifier", -5, "Hood") });
            hood.ForceAddToCharacter();
            hood.Equip();
            Assert.Equal(20, character.GetSkill("Stealth", "Urban").CurrentValue);

            // The buckler is built directly with a Shield(2) quality rather than taken from the
            // catalogue.
            var buckler = new Trapping(character) { Name = "Buckler", EquipLocations = EquipLocations.Hand, Qualities = new[] { Quality.Shield(2) } };
            buckler.ForceAddToCharacter();
            character.Shield = 1;
            buckler.Equip();
            // Equipping sets Shield to 2, replacing the earlier 1 rather than adding to it.
            Assert.Equal(2, character.Shield);
        }

        [Fact]
        public void EffectsCanBeAddedModifiedAndRemoved()
        {
            var character = Make.Character();
            var effects = new Effects { new Effect(false, true, "Movement", 1, "Boots"), new Effect(false, true, "Motivation", "Revenge", "Oath") };
            // GetEffectID changes on every add, modify or remove, so comparing IDs tells whether
            // effects changed.
            uint id = character.GetEffectID();

            character.AddEffectRange(effects);
            // Movement 4 + 1 = 5, and the string effect appends "Revenge" on a new line after
            // "Money".
            Assert.Equal((5, "Money\nRevenge"), (character.Movement, character.Motivation));
            Assert.NotEqual(id, id = character.GetEffectID());

            // The callback returns true only for effects it changed; raising Boots from 1 to 3
            // gives 4 + 3 = 7.
            character.ModifyEffects((all, e) => { if (e.Source != "Boots") return false; e.Modifier = 3; return true; });
            Assert.Equal(7, character.Movement);
            Assert.NotEqual(id, id = character.GetEffectID());

            character.RemoveEffects(effects);
            // Removing the same effects undoes both.
            Assert.Equal((4, "Money"), (character.Movement, character.Motivation));
            Assert.NotEqual(id, character.GetEffectID());
        }

        [Theory]
        [InlineData(false, "Stealth TotalModifier", "Stealth Rural TotalModifier", true)]
        [InlineData(false, "Perception PercentageModifier", "Perception  PercentageModifier", true)]
        [InlineData(false, "Stealth TotalModifier", "Stealth Rural Ag Advancements", false)]
        [InlineData(true, "Fate", "Fate", true)]
        [InlineData(true, "Fate", "Fate Points", false)]
        public void AnEffectReachesNamesByExactOrWordMatch(bool exact, string affects, string name, bool reached)
        {
            var effects = new Effects { new Effect(false, exact, affects, 1, "test") };
            // From base 0, a reached name gives 1. Inexact effects match when all their words
            // appear, even with a double space. An exact "Fate" does not reach "Fate Points".
            Assert.Equal(reached ? 1 : 0, effects.AddModifiers(name, 0, null));
        }

        [Fact]
        public void SetEffectsReplaceBeforeOthersAdd()
        {
            var effects = new Effects
            {
                new Effect(false, true, "Walk", 2, "a"),
                new Effect(true, true, "Walk", 10, "b"),
            };
            // The set 10 replaces the base 3, then the additive 2 gives 12; a name neither effect
            // reaches keeps its base 3.
            Assert.Equal(12, effects.AddModifiers("Walk", 3, null));
            Assert.Equal(3, effects.AddModifiers("Run", 3, null));
        }
    }
}
