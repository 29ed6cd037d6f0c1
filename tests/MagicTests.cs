/*
 * Tests spells and prayers. Memorizable and extra lists are held as newline-separated names, and
 * XP is paid to learn an entry. Lookups of unknown names give an empty list, and spell and prayer
 * prices rise as more are known.
 */
using WFRP_Backend;

namespace WFRP_Backend.Tests
{
    public class MagicTests
    {
        [Fact]
        public void SpellsAreMemorizedWithXpAndExtraSpellsCostDouble()
        {
            var character = Make.Character("Scholar", 100);
            // Dart resolves to one spell and Bolt to two, one per lore.
            character.MemorizeableSpells.Value = "Dart\nBolt";
            Assert.Equal(new[] { "Dart Petty", "Bolt Azyr", "Bolt Aqshy" }, character.AvailableMemorizeableSpells.Select(x => $"{x.Name} {x.Lore}"));

            character.AvailableMemorizeableSpells[0].AddToCharacter();
            // The first spell costs 50, leaving 100 − 50.
            Assert.Equal(50, character.XpCurrent);
            // With 50 XP left, neither Bolt is listed; after 50 more, both are, and the learned
            // Dart is not offered again.
            Assert.Empty(character.AvailableMemorizeableSpells);
            character.AddXP(50);
            Assert.Equal(2, character.AvailableMemorizeableSpells.Count);
            character.MemorizeableSpells.Value = "";
            Assert.Empty(character.AvailableMemorizeableSpells);

            character.ExtraSpells.Value = "Bolt\nDart";
            var available = character.AvailableSpells;
            // The learned Dart is listed once even though the extra list names it too; the extras
            // add both Bolts.
            Assert.Equal(new[] { "Dart 0", "Bolt 8", "Bolt 8" }, available.Select(x => $"{x.Name} {x.CN.Value}"));
            character.ExtraSpells.Value = "";
            // With no extras, only the learned Dart remains.
            Assert.Single(character.AvailableSpells);
            // An unknown spell name gives an empty list, whereas Career.Lookup throws.
            Assert.Empty(Spell.Lookup(character, "Fireball"));
        }

        [Fact]
        public void SpellCostsRiseWithSpellsKnown()
        {
            var character = Make.Character();
            var dart = Spell.Lookup(character, "Dart")[0];
            Assert.Equal(50, dart.CostToAddToCharacter);
            Spell.Lookup(character, "Light")[0].ForceAddToCharacter();
            Spell.Lookup(character, "Sleep")[0].ForceAddToCharacter();
            // With two spells known the price is 100, whichever spell or lore is bought.
            Assert.Equal(100, dart.CostToAddToCharacter);
            Assert.Equal(100, Spell.Lookup(character, "Steal Life")[0].CostToAddToCharacter);
        }

        [Fact]
        public void PrayersAreManifestedAndExtraPrayersJoinThem()
        {
            var character = Make.Character("Scholar", 200);
            character.ManifestablePrayers.Value = "Blessing of Battle\nTwin-Tailed Comet";
            Assert.Equal(2, character.AvailableManifestablePrayers.Count);

            // Blessing of Battle is the listed prayer with no god; it costs 50, taking 200 to 150.
            character.AvailableManifestablePrayers.First(x => x.God == null).AddToCharacter();
            Assert.Equal(150, character.XpCurrent);
            var comet = Assert.Single(character.AvailableManifestablePrayers);
            // With one prayer known the next costs 100.
            Assert.Equal(100, comet.CostToAddToCharacter);
            comet.AddToCharacter();

            character.ExtraPrayers.Value = "Heal Wounds\nBlessing of Battle";
            // The known prayers come first, then extras not already known, so Blessing of Battle
            // is not repeated.
            Assert.Equal(new[] { "Blessing of Battle", "Twin-Tailed Comet", "Heal Wounds" }, character.AvailablePrayers.Select(x => x.Name));
            character.ExtraPrayers.Value = "";
            Assert.Equal(2, character.AvailablePrayers.Count);
            // With two prayers known the price doubles again: 50, then 100, then 200.
            Assert.Equal(200, Prayer.Lookup(character, "Waterwalk")[0].CostToAddToCharacter);
        }
    }
}
