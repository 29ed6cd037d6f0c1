using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WFRP_Backend {
    public partial class Career : IAddable, ICharacterElement, IAdvanceable
    {
        [JsonIgnore]
        private static Dictionary<string, Career> CareerDictonary {
            get {
                // Built once on first access; later duplicate MainName entries overwrite earlier
                // ones.
                if (_CareerDictonary == null) {
                    _CareerDictonary = new Dictionary<string, Career>();
                    foreach (var c in GetAllCareerLocal(null)) {
                        _CareerDictonary[c.MainName] = c;
                    }
                }
                return _CareerDictonary;
            }
        }
        /// <summary>
        /// Deep copy via a JSON round trip, so the returned career shares no state with the cached
        /// one; members marked JsonIgnore are not carried over.
        /// </summary>
        private static Career Copy(Career source) {
            return JsonConvert.DeserializeObject<Career>(JsonConvert.SerializeObject(source));
        }
        public static Career Lookup(Character parent, string mainName) {
            // Throws KeyNotFoundException when mainName is not a known career.
            var career = Copy(CareerDictonary[mainName]);
            career.AddParent(parent);
            return career;
        }

        [JsonIgnore]
        private static Dictionary<string, Career>? _CareerDictonary;

        public string MainName { get; set; } = "";
        public Class Class { get; set; }
        /// <summary>
        /// Place in the character's CareerPath; the highest is the current career.
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// The current level, 0 to 3.
        /// </summary>
        public int Level { get; set; }
        public string[] LevelNames { get; set; } = new string[0];
        public Status[] LevelStatus { get; set; } = new Status[0];
        /// <summary>
        /// Short names of the characteristics each level adds.
        /// </summary>
        public string[][] LevelCharacteristics { get; set; } = new string[0][];
        /// <summary>
        /// Each level's skill groups, each a Skill.Lookup text whose results are alternatives.
        /// </summary>
        public string[][] LevelSkills { get; set; } = new string[0][];
        public string[][] LevelTalents { get; set; } = new string[0][];
        public string[][] LevelTrappings { get; set; } = new string[0][];
        /// <summary>
        /// Skills added to this career from outside its own levels; they are always available.
        /// </summary>
        public List<string> ExtraSkills { get; set; } = new List<string>();
        /// <summary>
        /// How many advances each skill ("Name(Spec)") has taken from this career.
        /// </summary>
        [JsonProperty]
        private Dictionary<string, int> _PickedSkills = new Dictionary<string, int>();

        [JsonIgnore]
        public Character? Parent { get; set; }
        [JsonIgnore]
        private List<List<Skill>>[]? _Skills;
        [JsonIgnore]
        private List<Talent>? _AvailableTalents;

        public void AddParent(Character parent)
        {
            Parent = parent;
            _Skills = null;
            _AvailableTalents = null;
        }

        [JsonIgnore]
        public Status CurrentStatus { get { return LevelStatus[Level]; } }
        /// <summary>
        /// Per level, the skill groups; each group lists the alternative skills it offers.
        /// </summary>
        [JsonIgnore]
        public List<List<Skill>>[] Skills
        {
            get { return _Skills ??= LevelSkills.Select(level => level.Select(group => Skill.Lookup(Parent, group, MainName)).ToList()).ToArray(); }
        }
        [JsonIgnore]
        public List<Skill> AvailableExtraSkills { get { return Skill.Lookup(Parent, ExtraSkills, MainName).ToList(); } }
        /// <summary>
        /// Every skill of the levels up to the current one, and the extra skills, once each.
        /// </summary>
        [JsonIgnore]
        public List<Skill> AvailableSkills
        {
            get
            {
                return Skills.Take(Level + 1)
                    .SelectMany(level => level.SelectMany(group => group))
                    .Concat(AvailableExtraSkills)
                    .GroupBy(x => x.ToString())
                    .Select(x => x.First())
                    .ToList();
            }
        }
        public bool SkillIsAvailable(string name, string specialisation)
        {
            return AvailableSkills.Any(x => x.Name == name && x.Specialisation == specialisation);
        }
        /// <summary>
        /// Told of every advance of a skill taken from this career; it counts them, and
        /// MainSkillName is the skill with the most (the first picked on a tie).
        /// </summary>
        public void PickSkill(string name)
        {
            _PickedSkills[name] = _PickedSkills.GetValueOrDefault(name) + 1;
            FirebaseHandler.UpdateCareerField(Parent?.Id, this, "{\"_PickedSkills\":<FirebaseReplace>}", _PickedSkills);
        }
        [JsonIgnore]
        public string MainSkillName
        {
            get { return _PickedSkills.Count == 0 ? "" : _PickedSkills.OrderByDescending(x => x.Value).First().Key; }
        }
        /// <summary>
        /// Talents of the levels up to the current one. The list is kept, so what a caller removes
        /// stays removed; a talent the character holds is the character's own copy.
        /// </summary>
        [JsonIgnore]
        public List<Talent> AvailableTalents
        {
            get
            {
                return _AvailableTalents ??= LevelTalents.Take(Level + 1)
                    .SelectMany(level => level)
                    .SelectMany(name => Talent.Lookup(Parent, name))
                    .GroupBy(x => x.Name)
                    .Select(x => Parent?.GetTalent(x.Key) ?? x.First())
                    .ToList();
            }
        }
        [JsonIgnore]
        public List<string> AvailableCharacteristic { get { return LevelCharacteristics.Take(Level + 1).SelectMany(x => x).ToList(); } }
        public bool CharacteristicIsAvailable(string shortName)
        {
            return AvailableCharacteristic.Contains(shortName);
        }
        /// <summary>
        /// Per level, the trappings it gives that the trapping catalogue holds.
        /// </summary>
        [JsonIgnore]
        public List<Trapping>[] Trappings
        {
            get { return LevelTrappings.Select(level => Trapping.GetAllTrappingsLocal(Parent).Where(x => level.Contains(x.Name)).ToList()).ToArray(); }
        }
        /// <summary>
        /// The current level is complete when its characteristics and eight of its skills have
        /// five advances per level, and one of its talents is taken.
        /// </summary>
        [JsonIgnore]
        public bool LevelCompleted
        {
            get
            {
                if (Parent == null) return false;
                int needed = 5 * (Level + 1);
                bool characteristics = AvailableCharacteristic.All(x => Parent.GetCharacteristic(x).Advances.UnmodifiedValue >= needed);
                int skills = AvailableSkills.Count(x => (Parent.GetSkill(x.Name, x.Specialisation)?.Advancements.UnmodifiedValue ?? 0) >= needed);
                bool talent = LevelTalents[Level].SelectMany(x => Talent.Lookup(Parent, x)).Any(x => Parent.HasTalent(x.Name));
                return characteristics && skills >= 8 && talent;
            }
        }
        /// <summary>
        /// Changing career costs 100 XP when the current level is complete and 200 XP when not;
        /// the first career is free.
        /// </summary>
        [JsonIgnore]
        public int CostToAddToCharacter
        {
            get
            {
                var current = Parent?.Career;
                if (current == null) return 0;
                return current.LevelCompleted ? 100 : 200;
            }
        }
        [JsonIgnore]
        public bool CanAddToCharacter { get { return Parent != null && Parent.XpCurrent >= CostToAddToCharacter; } }
        public void AddToCharacter()
        {
            if (!CanAddToCharacter)
                return;
            Parent!.SpendXP(CostToAddToCharacter);
            ForceAddToCharacter();
        }
        /// <summary>
        /// Appends the career to the path with the next index, making it the current career.
        /// </summary>
        public void ForceAddToCharacter()
        {
            index = Parent!.CareerPath.Count == 0 ? 0 : Parent.CareerPath.Max(x => x.index) + 1;
            Parent.CareerPath.Add(this);
            FirebaseHandler.AddCareer(Parent.Id, this);
        }
        /// <summary>
        /// The next level costs 100 XP once the current one is complete; before that it is paid
        /// as a career change, 200 XP.
        /// </summary>
        [JsonIgnore]
        public int CostToAdvance { get { return LevelCompleted ? 100 : 200; } }
        [JsonIgnore]
        public bool CanAdvance { get { return Parent != null && Level < LevelNames.Length - 1 && Parent.XpCurrent >= CostToAdvance; } }
        public void Advance()
        {
            if (!CanAdvance)
                return;
            Parent!.SpendXP(CostToAdvance);
            ForceAdvance();
        }
        public void ForceAdvance()
        {
            if (Level >= LevelNames.Length - 1)
                return;
            Level++;
            _AvailableTalents = null;
            FirebaseHandler.UpdateCareerField(Parent?.Id, this, "{\"Level\":<FirebaseReplace>}", Level);
        }
    }
}
