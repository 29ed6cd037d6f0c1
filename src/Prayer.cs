/*
 * Covers the prayers a character can gain: nineteen blessings with no god and ten miracles, each
 * tied to one Gods value. Lookup copies matches from the local list and attaches the character.
 * AddToCharacter checks XP and duplicates through CanAddToCharacter, spends CostToAddToCharacter,
 * then hands over to ForceAddToCharacter, which appends to ManifestedPrayers and passes the prayer
 * to FirebaseHandler.
 */
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A blessing, which any god may grant (God is null), or a miracle of one god.
    /// </summary>
    public class Prayer : IAddable, ICharacterElement
    {
        public string Name { get; set; } = "";
        public Gods? God { get; set; }
        [JsonIgnore]
        public Character? Parent { get; set; }

        public void AddParent(Character parent)
        {
            Parent = parent;
        }
        /// <summary>
        /// A blessing costs 50 XP; a miracle 100 XP times one more than the miracles already
        /// manifested.
        /// </summary>
        [JsonIgnore]
        public int CostToAddToCharacter
        {
            get
            {
                if (Parent == null) return 0;
                if (God == null) return 50;
                // Only miracles already held count: with two miracles manifested the next costs
                // 100 × (1 + 2) = 300, however many blessings there are.
                return 100 * (1 + Parent.ManifestedPrayers.Count(x => x.God != null));
            }
        }
        [JsonIgnore]
        public bool CanAddToCharacter
        {
            // Duplicates are judged by Name alone, compared case-sensitively, so a prayer of a
            // name already manifested is refused whatever its God.
            get { return Parent != null && Parent.XpCurrent >= CostToAddToCharacter && !Parent.ManifestedPrayers.Any(x => x.Name == Name); }
        }
        public void AddToCharacter()
        {
            if (!CanAddToCharacter)
                return;
            // XP is spent before the prayer is added, while the cost still counts only the earlier
            // miracles; adding first would make a miracle 100 XP dearer.
            Parent!.SpendXP(CostToAddToCharacter);
            ForceAddToCharacter();
        }
        public void ForceAddToCharacter()
        {
            // No checks here: Parent must already be set, and calling this directly can add the
            // same prayer twice.
            Parent!.ManifestedPrayers.Add(this);
            FirebaseHandler.AddManifestedPrayers(Parent.Id, this);
        }

        public Prayer(string name, Gods? god = null)
        {
            Name = name;
            God = god;
        }
        public Prayer()
        {
        }
        /// <summary>
        /// The prayers of that name as new copies with Parent set; empty when none has it.
        /// </summary>
        public static List<Prayer> Lookup(Character parent, string name)
        {
            // The name is trimmed and matched ignoring case; GetAllPrayersLocal builds new objects
            // on every call, so setting Parent on the results touches nothing shared.
            var list = GetAllPrayersLocal().Where(x => x.Name.Equals(name.Trim(), StringComparison.OrdinalIgnoreCase)).ToList();
            list.ForEach(x => x.AddParent(parent));
            return list;
        }
        public static List<Prayer> GetAllPrayersLocal()
        {
            var list = new[] { "Battle", "Breath", "Charisma", "Conscience", "Courage", "Finesse", "Fortune", "Grace", "Hardiness", "Healing", "the Hunt", "Might", "Protection", "Recuperation", "Righteousness", "Savvy", "Tenacity", "Wisdom", "Wit" }
                .Select(x => new Prayer("Blessing of " + x))
                .ToList();
            list.AddRange(new[]
            {
                new Prayer("Twin-Tailed Comet", Gods.Sigmar),
                new Prayer("Heal Wounds", Gods.Shallya),
                new Prayer("Last Rites", Gods.Morr),
                new Prayer("Fecundity", Gods.Rhya),
                new Prayer("Shield of Myrmidia", Gods.Myrmidia),
                new Prayer("Winter's Bite", Gods.Ulric),
                new Prayer("Cat's Eyes", Gods.Ranald),
                new Prayer("Blindfold of Truth", Gods.Verena),
                new Prayer("Waterwalk", Gods.Manann),
                new Prayer("Stag's Leap", Gods.Taal),
            });
            return list;
        }
    }
}
