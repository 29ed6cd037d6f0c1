/*
 * Holds one character's sheet and keeps it in step with a Firebase-backed store through
 * FirebaseHandler. Most scalar stats live in private Property<T> fields that Newtonsoft serializes
 * under their underscore names. Each public wrapper property reads one of these fields, and when a
 * set changes it, only that field is sent back, keyed by the character's Id. Derived values are
 * computed on every read from characteristics, trappings and modifiers: MaxWounds, Encumbrance,
 * armour points and the gold/silver/copper split. Spell and prayer lists are built from
 * newline-separated name lists and cached against keys that include the Effects state id. A
 * character loaded from JSON needs PropagateMyself before use, so that every owned object points
 * back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// Two construction paths exist: the parameterless one for Newtonsoft, and the owner one that
    /// fills every field with a default.
    /// </summary>
    public class Character
    {
        #region FirebaseIO
        /// <summary>
        /// Owner is set only by the owner constructor, and nothing else in this class reads it.
        /// </summary>
        public string Owner { get; set; }
        /// <summary>
        /// Id is the record key passed to every FirebaseHandler call below. No constructor sets it,
        /// so it stays null until it is assigned from outside.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Newtonsoft serializes private fields only when they are marked [JsonProperty]. The
        /// public wrappers carry [JsonIgnore], so each value is stored once, under the underscore
        /// name that FirebaseSet also uses as its key. _Name and _Notes are plain strings rather
        /// than Property wrappers, so PropagateMyself has no parent to set on them.
        /// </summary>
        [JsonProperty]
        private string _Name;
        [JsonProperty]
        private Property<string> _NameSuffix;

        [JsonProperty]
        private Property<int> _Age;
        [JsonProperty]
        private Property<int> _Height;
        [JsonProperty]
        private Property<string> _Hair;
        [JsonProperty]
        private Property<string> _Eyes;

        [JsonProperty]
        private string _Notes;

        /// <summary>
        /// The three bonus-income values are stored and pushed like any other stat, but no
        /// calculation in this class reads them.
        /// </summary>
        [JsonProperty]
        private Property<int> _BonusCopperIncomeD10;
        [JsonProperty]
        private Property<int> _BonusSilverIncomeD10;
        [JsonProperty]
        private Property<int> _BonusGoldIncome;

        [JsonProperty]
        private Property<string> _AmbitionShort;
        [JsonProperty]
        private Property<string> _AmbitionLong;

        [JsonProperty]
        private Property<string> _PartyName;
        [JsonProperty]
        private Property<string> _PartyAmbitionShort;
        [JsonProperty]
        private Property<string> _PartyAmbitionLong;
        [JsonProperty]
        private Property<string> _PartyMembers;

        /// <summary>
        /// Fate plus MaxFortuneModifier forms the upper bound that the Fortune setter clamps to.
        /// </summary>
        [JsonProperty]
        private Property<int> _Fate;
        [JsonProperty]
        private Property<int> _MaxFortuneModifier;
        [JsonProperty]
        private Property<int> _Fortune;

        /// <summary>
        /// Resilience plus MaxResolveModifier forms the upper bound that the Resolve setter clamps
        /// to.
        /// </summary>
        [JsonProperty]
        private Property<int> _Resilience;
        [JsonProperty]
        private Property<int> _Resolve;
        [JsonProperty]
        private Property<int> _MaxResolveModifier;
        [JsonProperty]
        private Property<string> _Motivation;

        [JsonProperty]
        private Property<int> _XpCurrent;
        [JsonProperty]
        private Property<int> _XpSpent;

        /// <summary>
        /// Movement, Walk and Run are stored independently, and nothing in this class derives one
        /// from another.
        /// </summary>
        [JsonProperty]
        private Property<int> _Movement;
        [JsonProperty]
        private Property<int> _Walk;
        [JsonProperty]
        private Property<int> _Run;

        /// <summary>
        /// Wounds is clamped against MaxWounds, which is built from the three multipliers below,
        /// the S, T and WP bonuses and MaxWoundsModifier.
        /// </summary>
        [JsonProperty]
        private Property<int> _Wounds;
        [JsonProperty]
        private Property<int> _MaxWoundsModifier;
        [JsonProperty]
        private Property<int> _WoundsStrengthMultiplier;
        [JsonProperty]
        private Property<int> _WoundsToughnessMultiplier;
        [JsonProperty]
        private Property<int> _WoundsWillpowerMultiplier;

        [JsonProperty]
        private Property<int> _MaxEncumbranceModifier;

        /// <summary>
        /// These public lists are serialized without attributes, because Newtonsoft includes public
        /// fields by default. Each element gets its parent link restored in PropagateMyself.
        /// </summary>
        public List<Characteristic> Characteristics;
        public List<Skill> Skills;
        public List<Talent> Talents;

        /// <summary>
        /// Each location field holds only the manual part of that location's AP. The public getters
        /// add the AP of equipped armour on top of it.
        /// </summary>
        [JsonProperty]
        private Property<int> _HeadAP;
        [JsonProperty]
        public Property<int> _LeftArmAP;
        [JsonProperty]
        private Property<int> _RightArmAP;
        [JsonProperty]
        private Property<int> _BodyAP;
        [JsonProperty]
        private Property<int> _LeftLegAP;
        [JsonProperty]
        private Property<int> _RightLegAP;
        [JsonProperty]
        private Property<int> _Shield;

        [JsonProperty]
        private Property<int> _CorruptionPoints;
        [JsonProperty]
        private Property<int> _MaxCorruptionPointsModifier;
        /// <summary>
        /// MemorizedSpells is both the base of AvailableSpells and the exclusion list for
        /// AvailableMemorizeableSpells.
        /// </summary>
        public List<Spell> MemorizedSpells;
        /// <summary>
        /// Each cache key tuple mirrors what its getter builds: the memorized or manifested count,
        /// the effect state id, the list text, and XpCurrent for memorizeable spells only. These
        /// private fields have no [JsonProperty], so Newtonsoft skips them and every cache starts
        /// empty after a load.
        /// </summary>
        private (int, uint, string, int) _LastMemorizeableSpellsID;
        private List<Spell> _LastMemorizeableSpells;
        /// <summary>
        /// MemorizeableSpells and ExtraSpells hold spell names separated by '\n'. Each line is
        /// passed to Spell.Lookup, which returns a list, so one line can yield several spells.
        /// </summary>
        public Property<string> MemorizeableSpells;
        public Property<string> ExtraSpells;
        private (int, uint, string) _LastAvailableSpellsID;
        private List<Spell> _LastAvailableSpells;

        [JsonProperty]
        private Property<int> _Sin;
        /// <summary>
        /// ManifestablePrayers and ExtraPrayers use the same newline-separated format and are
        /// resolved through Prayer.Lookup.
        /// </summary>
        public List<Prayer> ManifestedPrayers;
        private (int, uint, string) _LastManifestablePrayersID;
        private List<Prayer> _LastManifestablePrayers;
        public Property<string> ManifestablePrayers;
        public Property<string> ExtraPrayers;
        private (int, uint, string) _LastAvailablePrayersID;
        private List<Prayer> _LastAvailablePrayers;

        /// <summary>
        /// Career is the last entry of CareerPath, and LastOrDefault makes it null when the path is
        /// empty. After PropagateMyself sorts the path, this is the career with the highest index.
        /// </summary>
        [JsonIgnore]
        public Career Career { get { return CareerPath.LastOrDefault(); } }
        /// <summary>
        /// Trappings is the only list with a field initializer, so it is non-null even under the
        /// parameterless constructor. The owner constructor assigns a fresh list again.
        /// </summary>
        public List<Trapping> Trappings = new List<Trapping>();
        public List<Career> CareerPath;

        public Species Species;

        /// <summary>
        /// Effects is assigned only by the owner constructor or by deserialization. Its stateID
        /// feeds every spell and prayer cache key through GetEffectID.
        /// </summary>
        [JsonProperty]
        private readonly Effects Effects;
        #endregion


        /// <summary>
        /// Deserialization enters here and leaves every field except Trappings at its default until
        /// Newtonsoft fills it from JSON. PropagateMyself must then restore the parent links.
        /// </summary>
        [JsonConstructor]
        public Character()
        {
        }
        /// <summary>
        /// Builds a new character with every stat at zero or empty, except Motivation, which starts
        /// as "Money". Fields are assigned directly rather than through the public setters, so no
        /// store update is sent while Id is still null.
        /// </summary>
        public Character(string owner)
        {
            Owner = owner;
            Effects = new Effects();
            _NameSuffix = new Property<string>("NameSuffix", this, "");
            _Age = new Property<int>("Age", this, 0);
            _Height = new Property<int>("Height", this, 0);
            _Hair = new Property<string>("Hair", this, "");
            _Eyes = new Property<string>("Eyes", this, "");
            _Money = new Property<int>("Money", this, 0);

            _BonusCopperIncomeD10 = new Property<int>("BonusCopperIncomeD10", this, 0);
            _BonusSilverIncomeD10 = new Property<int>("BonusSilverIncomeD10", this, 0);
            _BonusGoldIncome = new Property<int>("BonusGoldIncome", this, 0);

            _AmbitionShort = new Property<string>("AmbitionShort", this, "");
            _AmbitionLong = new Property<string>("AmbitionLong", this, "");

            _PartyName = new Property<string>("PartyName", this, "");
            _PartyAmbitionShort = new Property<string>("PartyAmbitionShort", this, "");
            _PartyAmbitionLong = new Property<string>("PartyAmbitionLong", this, "");
            _PartyMembers = new Property<string>("PartyMembers", this, "");

            _Fate = new Property<int>("Fate", this, 0);
            _MaxFortuneModifier = new Property<int>("MaxFortuneModifier", this, 0);
            _Fortune = new Property<int>("Fortune", this, 0);

            _Resilience = new Property<int>("Resilience", this, 0);
            _Resolve = new Property<int>("Resolve", this, 0);
            _MaxResolveModifier = new Property<int>("MaxResolveModifier", this, 0);
            _Motivation = new Property<string>("Motivation", this, "Money");

            _XpCurrent = new Property<int>("XpCurrent", this, 0);
            _XpSpent = new Property<int>("XpSpent", this, 0);

            _Movement = new Property<int>("Movement", this, 0);
            _Walk = new Property<int>("Walk", this, 0);
            _Run = new Property<int>("Run", this, 0);

            _Wounds = new Property<int>("Wounds", this, 0);
            _MaxWoundsModifier = new Property<int>("MaxWoundsModifier", this, 0);
            _WoundsStrengthMultiplier = new Property<int>("WoundsStrengthMultiplier", this, 0);
            _WoundsToughnessMultiplier = new Property<int>("WoundsToughnessMultiplier", this, 0);
            _WoundsWillpowerMultiplier = new Property<int>("WoundsWillpowerMultiplier", this, 0);
            _MaxEncumbranceModifier = new Property<int>("MaxEncumbranceModifier", this, 0);

            _HeadAP = new Property<int>("HeadAP", this, 0);
            _LeftArmAP = new Property<int>("LeftArmAP", this, 0);
            _RightArmAP = new Property<int>("RightArmAP", this, 0);
            _BodyAP = new Property<int>("BodyAP", this, 0);
            _LeftLegAP = new Property<int>("LeftLegAP", this, 0);
            _RightLegAP = new Property<int>("RightLegAP", this, 0);

            _Shield = new Property<int>("Shield", this, 0);

            MemorizeableSpells = new Property<string>("MemorizeableSpells", this, "");
            ExtraSpells = new Property<string>("ExtraSpells", this, "");

            _CorruptionPoints = new Property<int>("CorruptionPoints", this, 0);
            _MaxCorruptionPointsModifier = new Property<int>("MaxCorruptionPointsModifier", this, 0);

            _Sin = new Property<int>("Sin", this, 0);
            ManifestablePrayers = new Property<string>("ManifestablePrayers", this, "");
            ExtraPrayers = new Property<string>("ExtraPrayers", this, "");

            // Skills and characteristics come from shared factories that receive this character.
            // Talents, careers, trappings, spells and prayers start empty.
            Skills = Skill.GetAllBasicSkillsLocal(this);
            Talents = new List<Talent>();
            CareerPath = new List<Career>();
            Trappings = new List<Trapping>();
            Characteristics = Characteristic.GetBaseCharacteristics(this);
            MemorizedSpells = new List<Spell>();
            ManifestedPrayers = new List<Prayer>();

            SetupListners();
        }

        public void SetupListners()
        {
        }

        /// <summary>
        /// Sends a whole list as one field update. The JSON template names the field and holds the
        /// &lt;FirebaseReplace&gt; token, and FirebaseHandler receives the list alongside it.
        /// </summary>
        private void PushListFirebaseChanges<T>(string fieldName, List<T> arr)
        {
            FirebaseHandler.UpdateField(Id, $"{{\"{fieldName}\":<FirebaseReplace>}}", arr, null);
        }

        /// <summary>
        /// Re-links every owned object to this character after a load. CareerPath must be non-empty
        /// and Species must be set, because the first lines dereference Career and Species.
        /// </summary>
        public void PropagateMyself()
        {
            this.Career.AddParent(this);
            CareerPath.ForEach(p => p.AddParent(this));
            this.Species.AddParent(this);
            Skills.ForEach(p => p.AddParent(this));
            Talents.ForEach(p => p.AddParent(this));
            Trappings.ForEach(p => p.AddParent(this));
            Characteristics.ForEach(p => p.AddParent(this));
            MemorizedSpells.ForEach(p => p.AddParent(this));
            ManifestedPrayers.ForEach(p => p.AddParent(this));
            CareerPath.ForEach(p => p.AddParent(this));
            // Property fields are reattached by setting Parent directly. Every Property created in
            // the owner constructor is listed here, so a new Property field needs a line in both
            // places.
            _NameSuffix.Parent = this;
            _Age.Parent = this;
            _Height.Parent = this;
            _Hair.Parent = this;
            _Eyes.Parent = this;
            _Money.Parent = this;

            _BonusCopperIncomeD10.Parent = this;
            _BonusSilverIncomeD10.Parent = this;
            _BonusGoldIncome.Parent = this;

            _AmbitionShort.Parent = this;
            _AmbitionLong.Parent = this;

            _PartyName.Parent = this;
            _PartyAmbitionShort.Parent = this;
            _PartyAmbitionLong.Parent = this;
            _PartyMembers.Parent = this;

            _Fate.Parent = this;
            _MaxFortuneModifier.Parent = this;
            _Fortune.Parent = this;

            _Resilience.Parent = this;
            _Resolve.Parent = this;
            _Motivation.Parent = this;
            _MaxResolveModifier.Parent = this;

            _XpCurrent.Parent = this;
            _XpSpent.Parent = this;

            _Movement.Parent = this;
            _Walk.Parent = this;
            _Run.Parent = this;

            _Wounds.Parent = this;
            _MaxWoundsModifier.Parent = this;
            _WoundsStrengthMultiplier.Parent = this;
            _WoundsToughnessMultiplier.Parent = this;
            _WoundsWillpowerMultiplier.Parent = this;
            _MaxEncumbranceModifier.Parent = this;

            _HeadAP.Parent = this;
            _LeftArmAP.Parent = this;
            _RightArmAP.Parent = this;
            _BodyAP.Parent = this;
            _LeftLegAP.Parent = this;
            _RightLegAP.Parent = this;

            _Shield.Parent = this;

            MemorizeableSpells.Parent = this;
            ExtraSpells.Parent = this;

            _Sin.Parent = this;
            ManifestablePrayers.Parent = this;
            ExtraPrayers.Parent = this;

            _CorruptionPoints.Parent = this;
            _MaxCorruptionPointsModifier.Parent = this;

            // Sorting runs after all parent links are set. CareerPath is ordered by ascending
            // index, because the comparison subtracts y.index from x.index, and that order decides
            // which entry Career returns.
            Characteristics.Sort(new CharacteristicComparer());
            CareerPath.Sort((x,y) => x.index - y.index);

        }
        /// <summary>
        /// Sends one field update keyed by the serialized field name, or by "FullName". For
        /// Property fields the Property object itself is handed over, not its Value.
        /// </summary>
        private void FirebaseSet(object field, string name)
        {
            FirebaseHandler.UpdateField(Id, $"{{\"{name}\": <FirebaseReplace>}}", field, null);
        }

        #region Propagated Set
        /// <summary>
        /// The setter ignores its value, so FullName is always Name followed by NameSuffix; string
        /// concatenation treats a null Name as empty. The Name and NameSuffix setters push this
        /// computed string whenever either part changes, which keeps the stored FullName current.
        /// </summary>
        public string FullName { get { return Name + NameSuffix; } set { } }
        [JsonIgnore]
        public string Name
        {
            get { return _Name; }
            set
            {
                var r = _Name;
                _Name = value;
                // _Name and FullName are sent only when the new value differs from the old one, so
                // setting the same name sends nothing.
                if (r != value)
                {
                    FirebaseSet(_Name, "_Name");
                    FirebaseSet(FullName, "FullName");
                }

            }
        }
        [JsonIgnore]
        public string NameSuffix
        {
            get { return _NameSuffix; }
            set
            {
                var r = _NameSuffix.Value;
                _NameSuffix.Value = value;
                // Like Name, a change here also pushes FullName, because the suffix is part of it.
                if (r != value)
                {
                    FirebaseSet(_NameSuffix, "_NameSuffix");
                    FirebaseSet(FullName, "FullName");
                }

            }
        }

        [JsonIgnore]
        public int Age
        {
            get { return _Age; }
            set
            {
                // Every setter in this region follows the same steps. It keeps the old stored
                // value, stores the new one (clamped where shown), and calls FirebaseSet only when
                // the old value differs from the argument.
                var r = _Age.Value;
                // Negative input is stored as 0; for example, -5 becomes 0.
                _Age.Value = Math.Max(value, 0);
                if (r != value)
                {
                    FirebaseSet(_Age, "_Age");
                }

            }
        }
        [JsonIgnore]
        public int Height
        {
            get { return _Height; }
            set
            {
                var r = _Height.Value;
                // Height is clamped at 0 in the same way as Age.
                _Height.Value = Math.Max(value, 0);
                if (r != value)
                {
                    FirebaseSet(_Height, "_Height");
                }

            }
        }
        /// <summary>
        /// Height is kept in centimetres and shown in feet and inches, to the nearest inch. For example, 178 is shown as 5'10".
        /// </summary>
        [JsonIgnore]
        public string GetHeight
        {
            get
            {
                int totalInches = (int)Math.Round(Height / 2.54);
                int feet = totalInches / 12;
                int inches = totalInches - feet * 12;
                return $"{feet}'{inches}\"";
            }
        }
        [JsonIgnore]
        public string Hair
        {
            get { return _Hair; }
            set
            {
                var r = _Hair.Value;
                _Hair.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Hair, "_Hair");
                }

            }
        }
        [JsonIgnore]
        public string Eyes
        {
            get { return _Eyes; }
            set
            {
                var r = _Eyes.Value;
                _Eyes.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Eyes, "_Eyes");
                }

            }
        }
        [JsonIgnore]
        public string Notes
        {
            get { return _Notes; }
            set
            {
                var r = _Notes;
                _Notes = value;
                if (r != value)
                {
                    FirebaseSet(_Notes, "_Notes");
                }

            }
        }
        [JsonIgnore]
        public int Money
        {
            // Money is the total in copper units; Gold, Silver and Copper below are views over it.
            // Values below zero are stored as 0, so lowering a denomination past the total empties
            // the purse.
            get { return _Money; }
            set
            {
                var r = _Money.Value;
                _Money.Value = Math.Max(value, 0);
                if (r != value)
                {
                    FirebaseSet(_Money, "_Money");
                }

            }
        }
        /// <summary>
        /// _Money is an auto-property rather than a field, but [JsonProperty] makes Newtonsoft
        /// serialize it under the same underscore naming as the fields.
        /// </summary>
        [JsonProperty]
        private Property<int> _Money
        {
            get;
            set;
        }
        [JsonIgnore]
        public int Gold
        {
            // One gold is 240 units and one silver is 12. Money 500 gives Gold 2, Silver (500 -
            // 480) / 12 = 1 and Copper 500 % 12 = 8.
            get { return Money / 240; }
            // The setter adds only the difference, so the other denominations are kept. From Money
            // 500, setting Gold to 3 adds 240 for 740, which reads as 3 gold, 1 silver and 8
            // copper.
            set { Money += (value - Gold) * 240; }
        }
        [JsonIgnore]
        public int Silver
        {
            get { return (Money - Gold * 240) / 12; }
            // From 500, setting Silver to 5 adds (5 - 1) * 12 = 48, giving 548. Values above 19
            // carry into Gold: setting Silver to 25 gives 788, which reads back as 3 gold and 5
            // silver.
            set { Money += (value - Silver) * 12; }
        }
        [JsonIgnore]
        public int Copper
        {
            get { return Money % 12; }
            // From 500, setting Copper to 15 adds 15 - 8 = 7, giving 507. That reads as 2 gold, 2
            // silver and 3 copper, so values above 11 carry upward.
            set { Money += value - Copper; }
        }
        [JsonIgnore]
        public int BonusCopperIncomeD10
        {
            get { return _BonusCopperIncomeD10; }
            set
            {
                var r = _BonusCopperIncomeD10.Value;
                _BonusCopperIncomeD10.Value = value;
                if (r != value)
                {
                    FirebaseSet(_BonusCopperIncomeD10, "_BonusCopperIncomeD10");
                }

            }
        }
        [JsonIgnore]
        public int BonusSilverIncomeD10
        {
            get { return _BonusSilverIncomeD10; }
            set
            {
                var r = _BonusSilverIncomeD10.Value;
                _BonusSilverIncomeD10.Value = value;
                if (r != value)
                {
                    FirebaseSet(_BonusSilverIncomeD10, "_BonusSilverIncomeD10");
                }

            }
        }
        [JsonIgnore]
        public int BonusGoldIncome
        {
            get { return _BonusGoldIncome; }
            set
            {
                var r = _BonusGoldIncome.Value;
                _BonusGoldIncome.Value = value;
                if (r != value)
                {
                    FirebaseSet(_BonusGoldIncome, "_BonusGoldIncome");
                }

            }
        }
        [JsonIgnore]
        public string AmbitionShort
        {
            get { return _AmbitionShort; }
            set
            {
                var r = _AmbitionShort.Value;
                _AmbitionShort.Value = value;
                if (r != value)
                {
                    FirebaseSet(_AmbitionShort, "_AmbitionShort");
                }

            }
        }
        [JsonIgnore]
        public string AmbitionLong
        {
            get { return _AmbitionLong; }
            set
            {
                var r = _AmbitionLong.Value;
                _AmbitionLong.Value = value;
                if (r != value)
                {
                    FirebaseSet(_AmbitionLong, "_AmbitionLong");
                }

            }
        }
        [JsonIgnore]
        public string PartyName
        {
            get { return _PartyName; }
            set
            {
                var r = _PartyName.Value;
                _PartyName.Value = value;
                if (r != value)
                {
                    FirebaseSet(_PartyName, "_PartyName");
                }

            }
        }
        [JsonIgnore]
        public string PartyAmbitionShort
        {
            get { return _PartyAmbitionShort; }
            set
            {
                var r = _PartyAmbitionShort.Value;
                _PartyAmbitionShort.Value = value;
                if (r != value)
                {
                    FirebaseSet(_PartyAmbitionShort, "_PartyAmbitionShort");
                }

            }
        }
        [JsonIgnore]
        public string PartyAmbitionLong
        {
            get { return _PartyAmbitionLong; }
            set
            {
                var r = _PartyAmbitionLong.Value;
                _PartyAmbitionLong.Value = value;
                if (r != value)
                {
                    FirebaseSet(_PartyAmbitionLong, "_PartyAmbitionLong");
                }

            }
        }
        [JsonIgnore]
        public string PartyMembers
        {
            get { return _PartyMembers; }
            set
            {
                var r = _PartyMembers.Value;
                _PartyMembers.Value = value;
                if (r != value)
                {
                    FirebaseSet(_PartyMembers, "_PartyMembers");
                }

            }
        }
        [JsonIgnore]
        public int Fate
        {
            get { return _Fate; }
            set
            {
                var r = _Fate.Value;
                _Fate.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Fate, "_Fate");
                }

            }
        }
        [JsonIgnore]
        public int MaxFortuneModifier
        {
            get { return _MaxFortuneModifier; }
            set
            {
                var r = _MaxFortuneModifier.Value;
                _MaxFortuneModifier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_MaxFortuneModifier, "_MaxFortuneModifier");
                }

            }
        }
        [JsonIgnore]
        public int Fortune
        {
            get { return _Fortune; }
            set
            {
                var r = _Fortune.Value;
                // With Fate 3 and MaxFortuneModifier 1, setting 6 stores 4 and setting -1 stores
                // 0. Math.Clamp throws ArgumentException if Fate + MaxFortuneModifier is below 0.
                _Fortune.Value = Math.Clamp(value, 0, Fate + MaxFortuneModifier);
                if (r != value)
                {
                    FirebaseSet(_Fortune, "_Fortune");
                }

            }
        }
        [JsonIgnore]
        public int Resilience
        {
            get { return _Resilience; }
            set
            {
                var r = _Resilience.Value;
                _Resilience.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Resilience, "_Resilience");
                }

            }
        }
        [JsonIgnore]
        public int Resolve
        {
            get { return _Resolve; }
            set
            {
                var r = _Resolve.Value;
                // With Resilience 2 and MaxResolveModifier 0, setting 5 stores 2. Math.Clamp
                // throws if the bound is negative.
                _Resolve.Value = Math.Clamp(value, 0, Resilience + MaxResolveModifier);
                if (r != value)
                {
                    FirebaseSet(_Resolve, "_Resolve");
                }

            }
        }
        [JsonIgnore]
        public int MaxResolveModifier
        {
            get { return _MaxResolveModifier; }
            set
            {
                var r = _MaxResolveModifier.Value;
                _MaxResolveModifier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_MaxResolveModifier, "_MaxResolveModifier");
                }

            }
        }
        [JsonIgnore]
        public string Motivation
        {
            get { return _Motivation; }
            set
            {
                var r = _Motivation.Value;
                _Motivation.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Motivation, "_Motivation");
                }

            }
        }
        [JsonIgnore]
        public int XpCurrent
        {
            get { return _XpCurrent; }
            set
            {
                var r = _XpCurrent.Value;
                _XpCurrent.Value = value;
                if (r != value)
                {
                    FirebaseSet(_XpCurrent, "_XpCurrent");
                }

            }
        }
        [JsonIgnore]
        public int XpSpent
        {
            get { return _XpSpent; }
            set
            {
                var r = _XpSpent.Value;
                _XpSpent.Value = value;
                if (r != value)
                {
                    FirebaseSet(_XpSpent, "_XpSpent");
                }

            }
        }
        [JsonIgnore]
        public int XpTotal
        { get { return XpCurrent + XpSpent; } }
        public void SpendXP(int costToAdvance)
        {
            // With 200 current and 100 spent, spending 50 leaves 150 and 150. Each half goes
            // through its own setter, so two field updates are sent.
            XpCurrent -= costToAdvance;
            XpSpent += costToAdvance;
        }
        public void AddXP(int XP)
        {
            // This goes through the XpCurrent setter, and XpCurrent is part of the
            // memorizeable-spells cache key, so that list is rebuilt on its next read.
            XpCurrent += XP;
        }
        [JsonIgnore]
        public int Movement
        {
            get { return _Movement; }
            set
            {
                var r = _Movement.Value;
                _Movement.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Movement, "_Movement");
                }

            }
        }
        [JsonIgnore]
        public int Walk
        {
            get { return _Walk; }
            set
            {
                var r = _Walk.Value;
                _Walk.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Walk, "_Walk");
                }

            }
        }
        [JsonIgnore]
        public int Run
        {
            get { return _Run; }
            set
            {
                var r = _Run.Value;
                _Run.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Run, "_Run");
                }

            }
        }
        [JsonIgnore]
        public int Wounds
        {
            get { return _Wounds; }
            set
            {
                var r = _Wounds.Value;
                // On a new character all three multipliers are 0, so MaxWounds equals
                // MaxWoundsModifier (0). Any Wounds value is then stored as 0 until the
                // multipliers or the modifier are raised.
                _Wounds.Value = Math.Clamp(value, 0, MaxWounds);
                if (r != value)
                {
                    FirebaseSet(_Wounds, "_Wounds");
                }

            }
        }
        [JsonIgnore]
        public int MaxWoundsModifier
        {
            get { return _MaxWoundsModifier; }
            set
            {
                var r = _MaxWoundsModifier.Value;
                _MaxWoundsModifier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_MaxWoundsModifier, "_MaxWoundsModifier");
                }

            }
        }
        [JsonIgnore]
        public int WoundsStrengthMultiplier
        {
            get { return _WoundsStrengthMultiplier; }
            set
            {
                var r = _WoundsStrengthMultiplier.Value;
                _WoundsStrengthMultiplier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_WoundsStrengthMultiplier, "_WoundsStrengthMultiplier");
                }

            }
        }
        [JsonIgnore]
        public int WoundsToughnessMultiplier
        {
            get { return _WoundsToughnessMultiplier; }
            set
            {
                var r = _WoundsToughnessMultiplier.Value;
                _WoundsToughnessMultiplier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_WoundsToughnessMultiplier, "_WoundsToughnessMultiplier");
                }

            }
        }
        [JsonIgnore]
        public int WoundsWillpowerMultiplier
        {
            get { return _WoundsWillpowerMultiplier; }
            set
            {
                var r = _WoundsWillpowerMultiplier.Value;
                _WoundsWillpowerMultiplier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_WoundsWillpowerMultiplier, "_WoundsWillpowerMultiplier");
                }

            }
        }
        [JsonIgnore]
        public int MaxWounds
        {
            get
            {
                // Each bonus is CurrentValue / 10 with integer division. With S 34, T 41, WP 27
                // and multipliers 1, 2 and 1, this is 3 + 8 + 2 + MaxWoundsModifier = 13 with a
                // zero modifier. It throws if S, T or WP is missing from Characteristics.
                return
                    WoundsStrengthMultiplier * GetCharacteristicBonus("S") +
                    WoundsToughnessMultiplier * GetCharacteristicBonus("T") +
                    WoundsWillpowerMultiplier * GetCharacteristicBonus("WP") +
                    MaxWoundsModifier;
            }
            set
            {
                // The setter shifts the modifier's unmodified value by the gap; raising MaxWounds
                // from 13 to 15 adds 2. It writes UnmodifiedValue directly and does not call
                // FirebaseSet.
                _MaxWoundsModifier.UnmodifiedValue += value - MaxWounds;
            }
        }
        [JsonIgnore]
        public int Encumbrance
        {
            get
            {
                // Only outer trappings count, so a container's own Enc is included but its
                // contents are not. A pack of Enc 1 holding rope of Enc 2, plus a loose sword of
                // Enc 1, gives 2.
                return GetOuterTrappings().Sum(x => x.Enc);
            }
        }
        [JsonIgnore]
        public int MaxEncumbrance
        {
            get
            {
                // With S 34 and T 41 this is 3 + 4 = 7 plus the modifier. It throws if S or T is
                // missing.
                return
                    GetCharacteristicBonus("S") +
                    GetCharacteristicBonus("T") +
                    MaxEncumbranceModifier;
            }
        }
        [JsonIgnore]
        public int MaxEncumbranceModifier
        {
            get { return _MaxEncumbranceModifier; }
            set
            {
                var r = _MaxEncumbranceModifier.Value;
                _MaxEncumbranceModifier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_MaxEncumbranceModifier, "_MaxEncumbranceModifier");
                }

            }
        }






        #endregion

        #region Characteristics
        public Characteristic GetCharacteristic(string ShortName)
        {
            // Linear search by exact ShortName. An unknown name throws a plain Exception naming
            // the code rather than returning null.
            foreach (var c in Characteristics) { if (c.ShortName.Equals(ShortName)) { return c; } }
            throw new Exception(ShortName + " could not be found in the characters Characteristics");
        }
        public int GetCharacteristicBonus(string ShortName)
        {
            // Returns the tens digit of CurrentValue, so 47 gives 4. It throws like
            // GetCharacteristic for an unknown name.
            foreach (var c in Characteristics) { if (c.ShortName.Equals(ShortName)) { return c.CurrentValue / 10; } }
            throw new Exception(ShortName + " could not be found in the characters Characteristics");
        }
        public int GetCharacteristicBonusOrDefault(string ShortName)
        {
            // The short name with "B" appended is also accepted, so "SB" finds S. An unknown name
            // yields 0 instead of throwing, and the first characteristic matching either form
            // wins.
            foreach (var c in Characteristics) { if (c.ShortName.Equals(ShortName) || (c.ShortName + "B").Equals(ShortName)) { return c.CurrentValue / 10; } }
            return 0;
        }
        #endregion

        #region Skills
        public bool HasSkill(string name, string specialisation)
        {
            // Name and specialisation must both match with ==, so a null specialisation only
            // matches a skill whose specialisation is also null.
            foreach (var c in Skills) { if (c.Name == name && c.Specialisation == specialisation) { return true; } }
            return false;
        }
        public bool HasAdvancedSkill(string name, string specialisation)
        {
            // The skill counts only if it has at least one advancement; a listed skill with
            // Advancements 0 gives false.
            foreach (var c in Skills) { if (c.Name == name && c.Specialisation == specialisation && c.Advancements > 0) { return true; } }
            return false;
        }
        public Skill GetSkill(string name, string specialisation)
        {
            // Returns the first exact match, or null when none exists, using the same matching as
            // HasSkill.
            foreach (var c in Skills) { if (c.Name == name && c.Specialisation == specialisation) { return c; } }
            return null;
        }
        #endregion

        #region Talents
        public Talent GetTalent(string name)
        {
            // Returns the first talent with that exact name, or null.
            foreach (var c in Talents) { if (c.Name == name) { return c; } }
            return null;
        }
        public bool HasTalent(string talent)
        {
            foreach (var c in Talents) { if (c.Name == talent) { return true; } }
            return false;
        }
        #endregion

        #region Trappings
        [JsonIgnore]
        public List<Trapping> EquipedWeapons
        {
            get
            {
                // A new list is built on each read and holds only equipped trappings that have a
                // weapon component.
                return Trappings.Where(x => x.Weapon != null && x.Equiped).ToList();
            }
        }
        public List<Trapping> GetTrappingsAtLocation(EquipLocations location)
        {
            List<Trapping> ret = new List<Trapping>();
            foreach (var trap in Trappings)
            {
                // EquipLocations is tested as bit flags. A trapping is included when it shares any
                // flag with location, so asking for two locations returns items at either.
                // GetAPAtLocation instead needs all flags to match.
                if ((trap.EquipLocations & location) != 0 && trap.Equiped)
                {
                    ret.Add(trap);
                }
            }
            return ret;
        }
        public List<(Trapping, List<Trapping>)> GetGroupedTrappings()
        {
            // Groups trappings for display: each container comes first with the trappings it
            // holds, followed by every other trapping with an empty list.
            List<string> containedTrappings = new List<string>();
            var ret = new List<(Trapping, List<Trapping>)>();
            foreach (var container in Trappings.Where(x => x.Container != null))
            {
                // Contents are found by asking the container about each trapping in turn, so they
                // keep the order of Trappings.
                List<Trapping> contained = Trappings.Where(x => container.Container.Contains(x)).ToList();
                // The recorded ids stop the second loop from listing a container or its contents
                // again as a standalone entry.
                containedTrappings.Add(container.Id);
                containedTrappings.AddRange(contained.Select(x => x.Id));
                ret.Add((container, contained));
            }
            foreach (var trap in Trappings)
            {
                if (!containedTrappings.Contains(trap.Id))
                {
                    ret.Add((trap, new List<Trapping>()));
                }
            }
            return ret;
        }

        public bool MoveTrappings(string moveId, string targetId)
        {
            // An id that matches no trapping becomes null, which the overload below treats as a
            // failed move.
            return MoveTrappings(Trappings.FirstOrDefault(x => x.Id == moveId), Trappings.FirstOrDefault(x => x.Id == targetId));
        }

        /// <summary>
        /// Puts one trapping into a container and returns true only when it ends up inside one.
        /// </summary>
        public bool MoveTrappings(Trapping move, Trapping target)
        {
            if (move == null)
                return false;
            // The item is taken out of its current container before any check runs. A false result
            // from a later check therefore still leaves it at the top level, and a null target
            // takes it out and returns false.
            var moveCont = TrappingContainedIn(move);
            if (moveCont != null)
                moveCont.Container.Remove(move);
            if (target == null)
                return false;
            // Equipped items are not put into containers.
            if (move.Equiped)
                return false;
            var targetCont = TrappingContainedIn(target);
            // Dropping onto an item that sits inside a container redirects the move to that
            // container.
            if (targetCont != null)
                target = targetCont;
            // A container cannot be placed inside another container.
            if (move.Container != null)
                return false;
            if (target.Container == null)
                return false;
            // With capacity 4 and 3 already carried, an item of Enc 1 fits (total 4) but one of
            // Enc 2 is refused (total 5).
            if (target.Container.CurrentCarryEnc + move.Enc > target.Container.Capacity)
                return false;

            target.Container.AddCarried(move);

            return true;
        }
        public List<Trapping> TrappingsInContainer(Trapping trap)
        {
            // A trapping that is not a container has no contents, so an empty list is returned.
            if (trap.Container == null)
                return new List<Trapping>();
            return Trappings.Where(x => trap.Container.Contains(x)).ToList();
        }
        public List<Trapping> TrappingsInContainer(string containerId)
        {
            // First throws InvalidOperationException when no trapping has that id.
            return TrappingsInContainer(Trappings.First(x => x.Id == containerId));
        }
        public string TrappingIdContainedIn(Trapping trap)
        {
            // Use this only for trappings known to be inside a container. TrappingContainedIn
            // otherwise returns null, and reading Id from it throws NullReferenceException.
            return TrappingContainedIn(trap.Id).Id;
        }
        public string TrappingIdContainedIn(string id)
        {
            // The same applies here: an id that is not inside any container throws on the Id read.
            return TrappingContainedIn(id).Id;
        }
        public Trapping TrappingContainedIn(Trapping trap)
        {
            return TrappingContainedIn(trap.Id);
        }
        public Trapping TrappingContainedIn(string id)
        {
            // Returns the first container whose contents include the id, or null for a top-level
            // trapping.
            foreach (var c in Trappings.Where(x => x.Container != null))
            {
                if (c.Container.Contains(id)) { return c; }
            }
            return null;
        }
        #endregion

        #region AP
        public int GetAPAtLocation(EquipLocations location)
        {
            // Sums AP over equipped armour. From each armour, only the first LocationAP entry
            // whose flags include every flag in location is counted.
            IEnumerable<ArmorComponent> armors = Trappings.Where(x => x.Armor != null && x.Equiped).Select(x => x.Armor);
            int ret = 0;
            foreach (var arm in armors)
            {
                // FirstOrDefault on a value tuple yields (0, 0) when nothing matches, and the
                // check skips that case. Armour with (Body | LeftArm, 2) and (Head, 1) adds 2 for
                // Body, 1 for Head and 0 for LeftLeg.
                var tuple = arm.LocationAP.FirstOrDefault(x => (x.Item1 & location) == location);
                if (tuple.Item1 != 0 || tuple.Item2 != 0)
                {
                    ret += tuple.Item2;
                }
            }
            return ret;
        }
        public IEnumerable<Trapping> GetOuterTrappings()
        {
            // Item1 of each group is either a container or a trapping that sits in no container.
            return GetGroupedTrappings().Select(x => x.Item1);
        }
        [JsonIgnore]
        public int HeadAP
        {
            // The shown AP is the stored manual part plus the AP of equipped armour at this
            // location.
            get { return _HeadAP + GetAPAtLocation(EquipLocations.Head); }
            set
            {
                // The setter stores the value minus the current armour AP, so the getter returns
                // the value. With armour giving 2, setting 5 stores 3, and unequipping that armour
                // later leaves HeadAP at 3.
                var old = GetAPAtLocation(EquipLocations.Head);
                var r = _HeadAP.Value + old;
                _HeadAP.Value = value - old;
                if (r != value)
                {
                    FirebaseSet(_HeadAP, "_HeadAP");
                }
            }
        }
        [JsonIgnore]
        public int LeftArmAP
        {
            // This uses the same split between manual part and armour as HeadAP, for the left arm.
            get { return _LeftArmAP + GetAPAtLocation(EquipLocations.LeftArm); }
            set
            {
                var old = GetAPAtLocation(EquipLocations.LeftArm);
                var r = _LeftArmAP.Value + old;
                _LeftArmAP.Value = value - old;
                if (r != value)
                {
                    FirebaseSet(_LeftArmAP, "_LeftArmAP");
                }
            }
        }
        [JsonIgnore]
        public int RightArmAP
        {
            // This uses the same split as HeadAP, for the right arm.
            get { return _RightArmAP + GetAPAtLocation(EquipLocations.RightArm); }
            set
            {
                var old = GetAPAtLocation(EquipLocations.RightArm);
                var r = _RightArmAP.Value + old;
                _RightArmAP.Value = value - old;
                if (r != value)
                {
                    FirebaseSet(_RightArmAP, "_RightArmAP");
                }
            }
        }

        [JsonIgnore]
        public int BodyAP
        {
            // This uses the same split as HeadAP, for the body.
            get { return _BodyAP + GetAPAtLocation(EquipLocations.Body); }
            set
            {
                var old = GetAPAtLocation(EquipLocations.Body);
                var r = _BodyAP.Value + old;
                _BodyAP.Value = value - old;
                if (r != value) { FirebaseSet(_BodyAP, "_BodyAP"); }
            }
        }
        [JsonIgnore]
        public int LeftLegAP
        {
            // This uses the same split as HeadAP, for each leg.
            get { return _LeftLegAP + GetAPAtLocation(EquipLocations.LeftLeg); }
            set
            {
                var old = GetAPAtLocation(EquipLocations.LeftLeg);
                var r = _LeftLegAP.Value + old;
                _LeftLegAP.Value = value - old;
                if (r != value) { FirebaseSet(_LeftLegAP, "_LeftLegAP"); }
            }
        }
        [JsonIgnore]
        public int RightLegAP
        {
            get { return _RightLegAP + GetAPAtLocation(EquipLocations.RightLeg); }
            set
            {
                var old = GetAPAtLocation(EquipLocations.RightLeg);
                var r = _RightLegAP.Value + old;
                _RightLegAP.Value = value - old;
                if (r != value) { FirebaseSet(_RightLegAP, "_RightLegAP"); }
            }
        }
        [JsonIgnore]
        public int Shield
        {
            // Shield is stored as given; no armour or trapping value is added to it.
            get { return _Shield; }
            set
            {
                var r = _Shield.Value;
                _Shield.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Shield, "_Shield");
                }

            }
        }
        #endregion

        #region Spells
        [JsonIgnore]
        public int CorruptionPoints
        {
            get { return _CorruptionPoints; }
            set
            {
                var r = _CorruptionPoints.Value;
                // CorruptionPoints is not clamped, and MaxCorruptionPointsModifier is not read by
                // any calculation in this class.
                _CorruptionPoints.Value = value;
                if (r != value)
                {
                    FirebaseSet(_CorruptionPoints, "_CorruptionPoints");
                }

            }
        }
        [JsonIgnore]
        public int MaxCorruptionPointsModifier
        {
            get { return _MaxCorruptionPointsModifier; }
            set
            {
                var r = _MaxCorruptionPointsModifier.Value;
                _MaxCorruptionPointsModifier.Value = value;
                if (r != value)
                {
                    FirebaseSet(_MaxCorruptionPointsModifier, "_MaxCorruptionPointsModifier");
                }

            }
        }
        [JsonIgnore]
        public List<Spell> AvailableMemorizeableSpells
        {
            get
            {
                // The cached result is reused while the memorized count, the effect state id, the
                // MemorizeableSpells text and XpCurrent are all unchanged.
                if (_LastMemorizeableSpells != null)
                {
                    // Value tuple equality compares element by element, so the list text is
                    // compared as a string value.
                    if (_LastMemorizeableSpellsID == (MemorizedSpells.Count, GetEffectID(), MemorizeableSpells?.Value, XpCurrent))
                    {
                        return _LastMemorizeableSpells;
                    }
                }
                // The empty list returned here is not cached, so the next read repeats this test.
                if (MemorizeableSpells == null || MemorizeableSpells.Value == "")
                {
                    return new List<Spell>();
                }
                List<Spell> ret = new List<Spell>();
                foreach (var spellName in MemorizeableSpells.Value.Split('\n'))
                {
                    Spell.Lookup(this, spellName).ForEach(spell =>
                    {
                        // Memorized spells are skipped by Name and Lore together, so a spell with
                        // the same name in another lore is still offered.
                        if (!MemorizedSpells.Any(x => x.Name == spell.Name && x.Lore == spell.Lore))
                        {
                            ret.Add(spell);
                        }
                    });
                }
                // Keeps spells whose CostToAddToCharacter is at most XpCurrent, then drops
                // duplicates by GetHashCode, keeping the first. With XpCurrent 100, a spell
                // costing 150 stays out until XP rises, which also changes the cache key.
                _LastMemorizeableSpells = ret.Where(x => x.CostToAddToCharacter <= XpCurrent).GroupBy(x => x.GetHashCode()).Select(x => x.First()).ToList();
                _LastMemorizeableSpellsID = (MemorizedSpells.Count, GetEffectID(), MemorizeableSpells?.Value, XpCurrent);
                return _LastMemorizeableSpells;
            }
        }
        [JsonIgnore]
        private List<Spell> AvailableExtraSpells
        {
            get
            {
                // Nothing here is cached, so every read calls Spell.Lookup again for each line.
                if (ExtraSpells == null || ExtraSpells.Value == "")
                {
                    return new List<Spell>();
                }
                List<Spell> ret = new List<Spell>();
                foreach (var spellName in ExtraSpells.Value.Split('\n'))
                {
                    ret.AddRange(Spell.Lookup(this, spellName));
                }
                // Each extra spell's CN unmodified value is doubled before return, so a CN of 4
                // becomes 8.
                ret.ForEach(x => x.CN.UnmodifiedValue *= 2);
                return ret;
            }
        }
        [JsonIgnore]
        public List<Spell> AvailableSpells
        {
            get
            {
                if (_LastAvailableSpells != null)
                {
                    // This key omits XpCurrent and the MemorizeableSpells text, so changes to
                    // those alone do not rebuild this list.
                    if (_LastAvailableSpellsID == (MemorizedSpells.Count, GetEffectID(), ExtraSpells?.Value))
                    {
                        return _LastAvailableSpells;
                    }
                }
                List<Spell> ret = new List<Spell>();
                // Memorized spells go in first, and an extra spell with the same Name and Lore is
                // skipped. The memorized copy with its normal CN therefore wins over the doubled
                // one.
                ret.AddRange(MemorizedSpells);
                AvailableExtraSpells.ForEach(x =>
                {
                    if (!ret.Any(y => y.Name == x.Name && y.Lore == x.Lore))
                    {
                        ret.Add(x);
                    }
                });
                // The returned list is the cached instance itself. A caller that adds or removes
                // items changes what later reads return until the key changes.
                _LastAvailableSpells = ret;
                _LastAvailableSpellsID = (MemorizedSpells.Count, GetEffectID(), ExtraSpells?.Value);
                return ret;
            }
        }
        #endregion

        #region Prayers
        [JsonIgnore]
        public int Sin
        {
            get { return _Sin; }
            set
            {
                var r = _Sin.Value;
                // Sin is stored as given, without clamping.
                _Sin.Value = value;
                if (r != value)
                {
                    FirebaseSet(_Sin, "_Sin");
                }

            }
        }
        /// <summary>
        /// Uses the same caching rule as the memorizeable spells, keyed on the manifested count, the
        /// effect state id and the ManifestablePrayers text. Prayers are matched by name alone.
        /// </summary>
        [JsonIgnore]
        public List<Prayer> AvailableManifestablePrayers
        {
            get
            {
                if (_LastManifestablePrayers != null)
                {
                    if (_LastManifestablePrayersID == (ManifestedPrayers.Count, GetEffectID(), ManifestablePrayers?.Value))
                    {
                        return _LastManifestablePrayers;
                    }
                }
                if (ManifestablePrayers == null || ManifestablePrayers.Value == "")
                {
                    // As with spells, the empty result is not cached.
                    return new List<Prayer>();
                }
                List<Prayer> ret = new List<Prayer>();
                foreach (var prayerName in ManifestablePrayers.Value.Split('\n'))
                {
                    Prayer.Lookup(this, prayerName).ForEach(prayer =>
                    {
                        // Prayers are matched on Name alone, so one manifested prayer hides every
                        // looked-up prayer with that name.
                        if (!ManifestedPrayers.Any(x => x.Name == prayer.Name))
                        {
                            ret.Add(prayer);
                        }
                    });
                }
                // Unlike the spell list, there is no XP filter and no duplicate removal by hash
                // code.
                _LastManifestablePrayers = ret;
                _LastManifestablePrayersID = (ManifestedPrayers.Count, GetEffectID(), ManifestablePrayers?.Value);
                return ret;
            }
        }
        [JsonIgnore]
        private List<Prayer> AvailableExtraPrayers
        {
            get
            {
                // Nothing here is cached, and the looked-up prayers are returned unchanged.
                if (ExtraPrayers == null || ExtraPrayers.Value == "")
                {
                    return new List<Prayer>();
                }
                List<Prayer> ret = new List<Prayer>();
                foreach (var prayerName in ExtraPrayers.Value.Split('\n'))
                {
                    ret.AddRange(Prayer.Lookup(this, prayerName));
                }
                return ret;
            }
        }
        [JsonIgnore]
        public List<Prayer> AvailablePrayers
        {
            get
            {
                if (_LastAvailablePrayers != null)
                {
                    // The key is the manifested count, the effect state id and the ExtraPrayers
                    // text.
                    if (_LastAvailablePrayersID == (ManifestedPrayers.Count, GetEffectID(), ExtraPrayers?.Value))
                    {
                        return _LastAvailablePrayers;
                    }
                }
                List<Prayer> ret = new List<Prayer>();
                ret.AddRange(ManifestedPrayers);
                AvailableExtraPrayers.ForEach(x =>
                {
                    // Manifested prayers take priority, and an extra prayer whose name is already
                    // present is skipped.
                    if (!ret.Any(y => y.Name == x.Name))
                    {
                        ret.Add(x);
                    }
                });
                // As with AvailableSpells, callers receive the cached list instance itself.
                _LastAvailablePrayers = ret;
                _LastAvailablePrayersID = (ManifestedPrayers.Count, GetEffectID(), ExtraPrayers?.Value);
                return ret;
            }
        }
        #endregion

        #region Effect
        public uint GetEffectID()
        {
            // stateID is part of every spell and prayer cache key, so any change to it makes those
            // lists rebuild on their next read.
            return Effects.stateID;
        }
        public T GetEffectModifiers<T>(string name, T val)
        {
            // Passes the name, the starting value and this character to Effects.AddModifiers and
            // returns its result unchanged.
            return Effects.AddModifiers<T>(name, val, this);
        }
        public void AddEffectRange(IEnumerable<Effect> effects)
        {
            // Effects are added locally first, then one AddEffect call is sent per effect, keyed
            // by Id.
            Effects.AddRangeEffect(effects);
            foreach (var effect in effects)
            {
                FirebaseHandler.AddEffect(Id, effect, null);
            }
        }
        public void ModifyEffects(Func<Effects, Effect, bool> func)
        {
            // func receives the collection and each effect and returns true when it changed that
            // effect. Only those effects are sent, and only after the whole pass.
            List<Effect> changed = new List<Effect>();
            foreach (var e in Effects)
            {
                if (func(Effects, e))
                {
                    changed.Add(e);
                }
            }
            foreach (var e in changed)
            {
                FirebaseHandler.UpdateEffect(Id, e, null);
            }
        }
        public void RemoveEffects(Effects effects)
        {
            // Effects are removed locally first, then one RemoveEffect call is sent per effect in
            // the argument.
            Effects.RemoveEffect(effects);
            foreach (var e in effects)
            {
                FirebaseHandler.RemoveEffect(Id, e, null);
            }
        }

        #endregion
    }
}
