using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A talent. A talent with a specialisation carries it in its Name, e.g. "Acute Sense (Sight)",
    /// so each specialisation is a talent of its own.
    /// </summary>
    public class Talent : IAddable, ICharacterElement, IAdvanceable
    {
        public string Name { get; set; } = "";
        /// <summary>
        /// The fixed maximum, used when MaxBonus names no characteristic.
        /// </summary>
        [JsonProperty]
        private int _Max = 1;
        /// <summary>
        /// Short name of the characteristic whose bonus is the maximum, or "" for a fixed one.
        /// </summary>
        public string MaxBonus { get; set; } = "";
        public int TimesTaken { get; set; }
        /// <summary>
        /// What one take of the talent adds to the character.
        /// </summary>
        public Effects Effects { get; set; } = new Effects();
        [JsonIgnore]
        public Character? Parent { get; set; }

        [JsonIgnore]
        public int Max { get { return MaxBonus != "" && Parent != null ? Parent.GetCharacteristicBonus(MaxBonus) : _Max; } }

        public void AddParent(Character parent)
        {
            Parent = parent;
        }
        /// <summary>
        /// Times the character has taken this talent, whichever copy is asked.
        /// </summary>
        [JsonIgnore]
        private int Taken { get { return Parent?.GetTalent(Name)?.TimesTaken ?? TimesTaken; } }
        /// <summary>
        /// Each take costs 100 XP times the number of the take: 100, then 200, and so on.
        /// </summary>
        [JsonIgnore]
        public int CostToAdvance { get { return 100 * (Taken + 1); } }
        [JsonIgnore]
        public int CostToAddToCharacter { get { return CostToAdvance; } }
        /// <summary>
        /// The current career must offer the talent, the XP must cover the take and the maximum
        /// must not be reached.
        /// </summary>
        [JsonIgnore]
        public bool CanAdvance
        {
            get
            {
                if (Parent == null || Parent.Career == null) return false;
                return Parent.XpCurrent >= CostToAdvance && Taken < Max && Parent.Career.AvailableTalents.Any(x => x.Name == Name);
            }
        }
        [JsonIgnore]
        public bool CanAddToCharacter { get { return CanAdvance && !Parent!.HasTalent(Name); } }
        public void AddToCharacter()
        {
            if (!CanAddToCharacter)
                return;
            Parent!.SpendXP(CostToAddToCharacter);
            ForceAddToCharacter();
        }
        public void Advance()
        {
            if (!CanAdvance)
                return;
            Parent!.SpendXP(CostToAdvance);
            ForceAdvance();
        }
        /// <summary>
        /// Taking a talent again is the same as adding it once more.
        /// </summary>
        public void ForceAdvance()
        {
            ForceAddToCharacter();
        }
        /// <summary>
        /// A first take joins the character's talents; a retake raises the count on the
        /// character's copy. Every take adds a new copy of the talent's effects.
        /// </summary>
        public void ForceAddToCharacter()
        {
            var existing = Parent!.GetTalent(Name);
            if (existing != null)
            {
                existing.TimesTaken++;
                FirebaseHandler.UpdateTalentField(Parent.Id, existing, "{\"TimesTaken\":<FirebaseReplace>}", existing.TimesTaken);
            }
            else
            {
                TimesTaken++;
                Parent.Talents.Add(this);
                FirebaseHandler.AddTalent(Parent.Id, this);
            }
            Parent.AddEffectRange((existing ?? this).Effects.Select(x => x.Renewed()).ToList());
        }

        public Talent(string name, int max, string maxBonus = "", params Effect[] effects)
        {
            Name = name;
            _Max = max;
            MaxBonus = maxBonus;
            Effects.AddRangeEffect(effects);
        }
        public Talent()
        {
        }

        /// <summary>
        /// Finds talents by "Name", "Name (Spec)", "Name (any)" (every specialisation) or
        /// "A or B"; each result is a new talent with Parent set. Throws when nothing matches.
        /// </summary>
        public static List<Talent> Lookup(Character parent, string text)
        {
            var all = GetAllTalentsLocal();
            var list = new List<Talent>();
            foreach (var part in text.Split(" or "))
            {
                var name = part.Trim();
                if (name.EndsWith("(any)", StringComparison.OrdinalIgnoreCase))
                {
                    var stem = name.Substring(0, name.Length - "any)".Length);
                    list.AddRange(all.Where(x => x.Name.StartsWith(stem, StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    list.AddRange(all.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)));
                }
            }
            if (list.Count == 0)
                throw new KeyNotFoundException(text + " is not a known talent");
            list.ForEach(x => x.AddParent(parent));
            return list;
        }
        /// <summary>
        /// The random talent table: (highest d100 roll of the row, talent).
        /// </summary>
        private static readonly (int, string)[] RandomTalentTable = new (int, string)[]
        {
            (3, "Acute Sense (any)"), (6, "Ambidextrous"), (9, "Animal Affinity"), (12, "Artistic"),
            (15, "Attractive"), (18, "Coolheaded"), (21, "Craftsman (any)"), (24, "Flee!"),
            (28, "Hardy"), (31, "Lightning Reflexes"), (34, "Linguistics"), (38, "Luck"),
            (41, "Marksman"), (44, "Mimic"), (47, "Night Vision"), (50, "Nimble Fingered"),
            (52, "Noble Blood"), (55, "Orientation"), (58, "Perfect Pitch"), (62, "Pure Soul"),
            (65, "Read/Write"), (68, "Resistance (any)"), (71, "Savvy"), (74, "Sharp"),
            (78, "Sixth Sense"), (81, "Strong Legs"), (84, "Sturdy"), (87, "Suave"),
            (91, "Super Numerate"), (94, "Very Resilient"), (97, "Very Strong"), (100, "Warrior Born"),
        };
        /// <summary>
        /// The talents on the row of the random talent table that a d100 roll lands on, one per
        /// specialisation where the talent has them.
        /// </summary>
        public static List<Talent> RandomTalent(Character parent, int roll)
        {
            return Lookup(parent, RandomTalentTable.First(x => x.Item1 >= roll).Item2);
        }

        private static Effect Plus(string affects, int modifier, string source)
        {
            return new Effect(false, true, affects, modifier, source);
        }
        private static IEnumerable<Talent> Specialised(string name, string maxBonus, params string[] specialisations)
        {
            return specialisations.Select(x => new Talent($"{name} ({x})", 1, maxBonus));
        }
        /// <summary>
        /// Every talent that a species, a career level or the random table names. Effects are
        /// given only where a talent moves a number that the character tracks.
        /// </summary>
        public static List<Talent> GetAllTalentsLocal()
        {
            var list = new List<Talent>
            {
                new Talent("Accurate Shot", 1, "BS"),
                new Talent("Alley Cat", 1, "I"),
                new Talent("Ambidextrous", 2),
                new Talent("Animal Affinity", 1, "WP"),
                new Talent("Artistic", 1, "Dex"),
                new Talent("Attractive", 1, "Fel"),
                new Talent("Break and Enter", 1, "S"),
                new Talent("Carouser", 1, "T"),
                new Talent("Combat Aware", 1, "I"),
                new Talent("Commanding Presence", 1, "Fel"),
                new Talent("Coolheaded", 1, "", Plus("WP CurrentValue", 5, "Coolheaded")),
                new Talent("Crack the Whip", 1, "Dex"),
                new Talent("Dealmaker", 1, "Fel"),
                new Talent("Deadeye Shot", 1),
                new Talent("Diceman", 1, "Int"),
                new Talent("Dirty Fighting", 1, "WS"),
                new Talent("Disarm", 1, "I"),
                new Talent("Doomed", 1),
                new Talent("Drilled", 1, "WS"),
                new Talent("Embezzle", 1, "Int"),
                new Talent("Enclosed Fighter", 1, "Ag"),
                new Talent("Fast Hands", 1, "Dex"),
                new Talent("Fast Shot", 1, "Ag"),
                new Talent("Fisherman", 1, "I"),
                new Talent("Flee!", 1, "Ag"),
                new Talent("Hardy", 1, "T", Plus("WoundsToughnessMultiplier", 1, "Hardy")),
                new Talent("Heavy Hitter", 1, "S"),
                new Talent("Hunter's Eye", 1, "I"),
                new Talent("Inspiring", 1, "Fel"),
                new Talent("Iron Will", 1, "WP"),
                new Talent("Kingpin", 1),
                new Talent("Lightning Reflexes", 1, "", Plus("Ag CurrentValue", 5, "Lightning Reflexes")),
                new Talent("Linguistics", 1, "Int"),
                new Talent("Luck", 1, "Fel", Plus("MaxFortuneModifier", 1, "Luck")),
                new Talent("Magic Resistance", 1, "T"),
                new Talent("Magnum Opus", 1000),
                new Talent("Marksman", 1, "", Plus("BS CurrentValue", 5, "Marksman")),
                new Talent("Menacing", 1, "S"),
                new Talent("Mimic", 1, "Ag"),
                new Talent("Night Vision", 1, "I"),
                new Talent("Nimble Fingered", 1, "", Plus("Dex CurrentValue", 5, "Nimble Fingered")),
                new Talent("Noble Blood", 1),
                new Talent("Nose for Trouble", 1, "I"),
                new Talent("Numismatics", 1, "Int"),
                new Talent("Orientation", 1, "I"),
                new Talent("Perfect Pitch", 1, "I"),
                new Talent("Pilot", 1, "I"),
                new Talent("Public Speaker", 1, "Fel"),
                new Talent("Pure Soul", 1, "WP", Plus("MaxCorruptionPointsModifier", 1, "Pure Soul")),
                new Talent("Rapid Reload", 1, "Dex"),
                new Talent("Read/Write", 1),
                new Talent("Relentless", 1, "Ag"),
                new Talent("Resolute", 1, "S"),
                new Talent("Robust", 1, "T"),
                new Talent("Roughrider", 1, "Ag"),
                new Talent("Rover", 1, "Ag"),
                new Talent("Savvy", 1, "", Plus("Int CurrentValue", 5, "Savvy")),
                new Talent("Scale Sheer Surface", 1, "S"),
                new Talent("Schemer", 1, "Int"),
                new Talent("Seasoned Traveller", 1, "Int"),
                new Talent("Second Sight", 1, "I"),
                new Talent("Shadow", 1, "Ag"),
                new Talent("Sharp", 1, "", Plus("I CurrentValue", 5, "Sharp")),
                new Talent("Sharpshooter", 1),
                new Talent("Shieldsman", 1, "S"),
                new Talent("Sixth Sense", 1, "I"),
                new Talent("Small", 1),
                new Talent("Speedreader", 1, "Int"),
                new Talent("Step Aside", 1, "Ag"),
                new Talent("Stout-hearted", 1, "WP"),
                new Talent("Strike to Stun", 1, "WS"),
                new Talent("Strong Back", 1, "S"),
                new Talent("Strong Legs", 1, "S"),
                new Talent("Strong Swimmer", 1, "T"),
                new Talent("Strong-minded", 1, "WP", Plus("MaxResolveModifier", 1, "Strong-minded")),
                new Talent("Sturdy", 1, "S", Plus("MaxEncumbranceModifier", 2, "Sturdy")),
                new Talent("Suave", 1, "", Plus("Fel CurrentValue", 5, "Suave")),
                new Talent("Super Numerate", 1, "Int"),
                new Talent("Tenacious", 1, "T"),
                new Talent("Tower of Memories", 1, "Int"),
                new Talent("Trapper", 1, "I"),
                new Talent("Unshakable", 1, "WP"),
                new Talent("Very Resilient", 1, "", Plus("T CurrentValue", 5, "Very Resilient")),
                new Talent("Very Strong", 1, "", Plus("S CurrentValue", 5, "Very Strong")),
                new Talent("Warleader", 1, "Fel"),
                new Talent("Warrior Born", 1, "", Plus("WS CurrentValue", 5, "Warrior Born")),
                new Talent("Waterman", 1, "Ag"),
            };
            list.AddRange(Specialised("Acute Sense", "I", "Hearing", "Sight", "Smell", "Taste", "Touch"));
            list.AddRange(Specialised("Craftsman", "Dex", "Carpenter", "Cook", "Smith", "Tanner"));
            list.AddRange(Specialised("Etiquette", "Fel", "Criminals", "Guilders", "Nobles", "Scholars", "Soldiers"));
            list.AddRange(Specialised("Fearless", "WP", "Animals", "Criminals"));
            list.AddRange(Specialised("Resistance", "T", "Chaos", "Disease", "Magic", "Mutation", "Poison"));
            list.AddRange(Specialised("Savant", "Int", "History", "Law", "Science"));
            list.AddRange(Specialised("Strider", "Ag", "Marshes", "Rocky", "Woodlands"));
            return list;
        }
    }
}
