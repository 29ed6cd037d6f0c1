/*
 * Defines a spell of one lore with its casting number and charges XP to memorize it on a
 * character. A spell from GetAllSpellsLocal or Lookup has no owner until AddParent sets Parent and
 * hands the same character to its CN property. The cost and the eligibility check both read the
 * owner's memorized spells and characteristic bonuses. AddToCharacter checks eligibility, spends
 * the XP, then stores the spell in the character's list and through FirebaseHandler.
 */
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A spell of one lore; CN is its casting number.
    /// </summary>
    public class Spell : IAddable, ICharacterElement
    {
        public string Name { get; set; } = "";
        public SpellLore Lore { get; set; }
        public Property<int> CN;
        [JsonIgnore]
        public Character? Parent { get; set; }

        public void AddParent(Character parent)
        {
            Parent = parent;
            // CN is set only by the three-argument constructor; the parameterless constructor
            // leaves it unassigned.
            CN.Parent = parent;
        }
        /// <summary>
        /// A petty spell costs 50 XP and any other 100 XP, times one more for every full Willpower
        /// Bonus (petty) or Intelligence Bonus (others) of such spells already memorized.
        /// </summary>
        [JsonIgnore]
        public int CostToAddToCharacter
        {
            get
            {
                if (Parent == null) return 0;
                bool petty = Lore == SpellLore.Petty;
                // Petty spells count only petty spells, and any other spell counts all non-petty
                // spells across every lore; e.g. with 5 such spells known and Int bonus 3, 5 / 3 =
                // 1 by integer division, so the cost is 100 × 2 = 200.
                int known = Parent.MemorizedSpells.Count(x => (x.Lore == SpellLore.Petty) == petty);
                // Math.Max keeps the divisor at least 1, so a bonus of 0 gives the base cost
                // instead of dividing by zero.
                int bonus = Math.Max(1, Parent.GetCharacteristicBonus(petty ? "WP" : "Int"));
                return (petty ? 50 : 100) * (1 + known / bonus);
            }
        }
        [JsonIgnore]
        public bool CanAddToCharacter
        {
            // A duplicate needs the same name and the same lore, so "Bolt" of Azyr does not block
            // "Bolt" of Aqshy.
            get { return Parent != null && Parent.XpCurrent >= CostToAddToCharacter && !Parent.MemorizedSpells.Any(x => x.Name == Name && x.Lore == Lore); }
        }
        public void AddToCharacter()
        {
            if (!CanAddToCharacter)
                return;
            // The cost is read before the spell joins MemorizedSpells, because adding it first
            // would raise the count and could raise the price.
            Parent!.SpendXP(CostToAddToCharacter);
            ForceAddToCharacter();
        }
        public void ForceAddToCharacter()
        {
            // Skips the XP and duplicate checks and needs Parent set beforehand.
            Parent!.MemorizedSpells.Add(this);
            FirebaseHandler.AddMemorizedSpell(Parent.Id, this);
        }

        public Spell(string name, SpellLore lore, int cn)
        {
            Name = name;
            Lore = lore;
            CN = new Property<int>($"{name} {lore} CN", null, cn);
        }
        public Spell()
        {
        }
        /// <summary>
        /// Every spell of that name, one per lore that holds it, as new copies with Parent set.
        /// </summary>
        public static List<Spell> Lookup(Character parent, string name)
        {
            // The name is trimmed and compared case-insensitively; an unknown name gives an empty
            // list, not an exception, and every call builds a fresh catalogue, so the returned
            // spells are never shared between callers.
            var list = GetAllSpellsLocal().Where(x => x.Name.Equals(name.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            list.ForEach(x => x.AddParent(parent));
            return list;
        }
        public static List<Spell> GetAllSpellsLocal()
        {
            return new List<Spell>
            {
                new Spell("Dart", SpellLore.Petty, 0),
                new Spell("Light", SpellLore.Petty, 0),
                new Spell("Protection from Rain", SpellLore.Petty, 0),
                new Spell("Sleep", SpellLore.Petty, 2),
                new Spell("Shock", SpellLore.Petty, 1),
                new Spell("Healing Light", SpellLore.Hysh, 3),
                new Spell("Transmutation of Lead", SpellLore.Chamon, 7),
                new Spell("Earthblood", SpellLore.Ghyran, 5),
                new Spell("Bolt", SpellLore.Azyr, 4),
                new Spell("Bolt", SpellLore.Aqshy, 4),
                new Spell("Shroud of Invisibility", SpellLore.Ulgu, 6),
                new Spell("Steal Life", SpellLore.Shyish, 8),
                new Spell("Flaming Sword of Rhuin", SpellLore.Aqshy, 8),
                new Spell("Amber Talons", SpellLore.Ghur, 6),
                new Spell("Nepenthe", SpellLore.Hedgecraft, 6),
                new Spell("Curse of Crippling Pain", SpellLore.Witchery, 6),
                new Spell("Stream of Corruption", SpellLore.Nurgle, 8),
                new Spell("Acquiescence", SpellLore.Slaanesh, 7),
                new Spell("Treason of Tzeentch", SpellLore.Tzeentch, 8),
                new Spell("Death Dart", SpellLore.Dhar, 5),
            };
        }
    }
}
