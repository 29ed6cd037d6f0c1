using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// One of the ten characteristics. StartingValue is the species base plus what creation adds;
    /// each advance raises the current value by one.
    /// </summary>
    public class Characteristic : IAdvanceable, ICharacterElement
    {
        public string Name { get; set; } = "";
        public string ShortName { get; set; } = "";
        public Property<int> StartingValue;
        public Property<int> Advances;
        [JsonIgnore]
        public Character? Parent { get; set; }

        public void AddParent(Character parent)
        {
            Parent = parent;
            StartingValue.Parent = parent;
            Advances.Parent = parent;
        }
        /// <summary>
        /// Starting value plus advances, then the effects aimed at "ShortName CurrentValue".
        /// </summary>
        [JsonIgnore]
        public int CurrentValue
        {
            get
            {
                int value = StartingValue + Advances;
                return Parent == null ? value : Parent.GetEffectModifiers($"{ShortName} CurrentValue", value);
            }
        }
        /// <summary>
        /// Each entry is (threshold, cost): an advance costs the cost of the first threshold above
        /// the advances taken so far, so the first five cost 25 XP each.
        /// </summary>
        [JsonIgnore]
        private static readonly (int, int)[] CostArray = new (int, int)[]
        {
            (5,25),
            (10,30),
            (15,40),
            (20,50),
            (25,70),
            (30,90),
            (35,120),
            (40,150),
            (45,190),
            (50,230),
            (55,280),
            (60,330),
            (65,390),
            (70,450),
            (int.MaxValue,520),
        };
        [JsonIgnore]
        public int CostToAdvance { get { int adv = Advances.UnmodifiedValue; return CostArray.First(x => adv < x.Item1).Item2; } }
        /// <summary>
        /// Only characteristics that the current career offers can be bought with XP.
        /// </summary>
        [JsonIgnore]
        public bool CanAdvance { get { if (Parent == null || Parent.Career == null) return false; return Parent.XpCurrent >= CostToAdvance && Parent.Career.CharacteristicIsAvailable(ShortName); } }
        public void Advance()
        {
            if (!CanAdvance)
                return;
            Parent!.SpendXP(CostToAdvance);
            ForceAdvance();
        }
        /// <summary>
        /// One advance with no XP and no checks.
        /// </summary>
        public void ForceAdvance()
        {
            Advances.Value++;
            FirebaseHandler.UpdateCharacteristicField(Parent?.Id, ShortName, "{\"Advances\":<FirebaseReplace>}", Advances);
        }

        public Characteristic(Character parent, string name, string shortName)
        {
            Name = name;
            ShortName = shortName;
            StartingValue = new Property<int>($"{shortName} StartingValue", parent, 0);
            Advances = new Property<int>($"{shortName} Advances", parent, 0);
            Parent = parent;
        }
        public Characteristic()
        {
        }
        /// <summary>
        /// The ten characteristics in CharacteristicComparer order, all at zero until a species is
        /// added.
        /// </summary>
        public static List<Characteristic> GetBaseCharacteristics(Character parent)
        {
            return new List<Characteristic>
            {
                new Characteristic(parent, "Weapon Skill", "WS"),
                new Characteristic(parent, "Ballistic Skill", "BS"),
                new Characteristic(parent, "Strength", "S"),
                new Characteristic(parent, "Toughness", "T"),
                new Characteristic(parent, "Initiative", "I"),
                new Characteristic(parent, "Agility", "Ag"),
                new Characteristic(parent, "Dexterity", "Dex"),
                new Characteristic(parent, "Intelligence", "Int"),
                new Characteristic(parent, "Willpower", "WP"),
                new Characteristic(parent, "Fellowship", "Fel"),
            };
        }
    }
}
