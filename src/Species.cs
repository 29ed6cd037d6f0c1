/*
 * Describes the five playable species and the tables used when creating a character of one. The
 * private constructor fills every value from a switch on the trimmed, lower-cased name, so Lookup,
 * the five named factories and Newtonsoft loading all pass through it. On loading, Newtonsoft
 * hands it the saved SpeciesName and null for parent. The lists that need a character, starting
 * skills and available careers, are built lazily against Parent and dropped by AddParent, and
 * ForceAddToCharacter copies the base values onto the character.
 */
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A species and its creation tables. Only SpeciesName is saved; the rest is rebuilt from it.
    /// </summary>
    public class Species : IAddable, ICharacterElement
    {
        public string SpeciesName { get; private set; } = "";
        [JsonIgnore]
        public Character? Parent { get; set; }

        /// <summary>
        /// Of these, ForceAddToCharacter copies Fate, Resilience, Movement and the three wound
        /// multipliers onto the character; ExtraPoints, RandomTalentCount and the age, height and
        /// colour values are only exposed here for other code.
        /// </summary>
        [JsonIgnore] public int ExtraPoints { get; private set; }
        [JsonIgnore] public int Fate { get; private set; }
        [JsonIgnore] public int Resilience { get; private set; }
        [JsonIgnore] public int Movement { get; private set; }
        [JsonIgnore] public int WoundsStrengthMultiplier { get; private set; }
        [JsonIgnore] public int WoundsToughnessMultiplier { get; private set; }
        [JsonIgnore] public int WoundsWillpowerMultiplier { get; private set; }
        /// <summary>
        /// Base values in CharacteristicComparer order: WS, BS, S, T, I, Ag, Dex, Int, WP, Fel.
        /// </summary>
        [JsonIgnore] public int[] BaseCharacteristics { get; private set; } = new int[10];
        [JsonIgnore] public int RandomTalentCount { get; private set; }
        [JsonIgnore] public int BaseAge { get; private set; }
        [JsonIgnore] public int AgeDiceAmount { get; private set; }
        /// <summary>
        /// In centimetres; each height die adds inches.
        /// </summary>
        [JsonIgnore] public int BaseHeight { get; private set; }
        [JsonIgnore] public int HeightDiceAmount { get; private set; }
        /// <summary>
        /// (highest 2d10 roll, colour), ascending to 20.
        /// </summary>
        [JsonIgnore] public (int, string)[] HairColor { get; private set; } = new (int, string)[0];
        [JsonIgnore] public (int, string)[] EyeColor { get; private set; } = new (int, string)[0];

        /// <summary>
        /// Raw names from the species row; StartingSkills and StartingTalents turn them into
        /// objects through Skill.Lookup and Talent.Lookup.
        /// </summary>
        [JsonIgnore] private string[] _SkillNames = new string[0];
        [JsonIgnore] private string[] _TalentNames = new string[0];
        /// <summary>
        /// (career, highest d100 roll), ascending to 100.
        /// </summary>
        [JsonIgnore] private (string, int)[] _CareerTable = new (string, int)[0];
        [JsonIgnore] private string[] _Names = new string[0];
        /// <summary>
        /// Caches for StartingSkills and AvailableCareers; null means not yet built for the current
        /// Parent.
        /// </summary>
        [JsonIgnore] private Skill[]? _StartingSkills;
        [JsonIgnore] private List<(Career, int)>? _AvailableCareers;

        /// <summary>
        /// (highest d100 roll, species name); each name is one that Lookup takes.
        /// </summary>
        public static readonly (int, string)[] RandomSpeciesTable = new (int, string)[]
        {
            (90, "Human"), (94, "Halfling"), (98, "Dwarf"), (99, "High Elf"), (100, "Wood Elf")
        };

        public void AddParent(Character parent)
        {
            Parent = parent;
            // The cached lists were looked up against the old parent, so they are cleared and
            // rebuilt against the new one on the next read.
            _StartingSkills = null;
            _AvailableCareers = null;
        }
        /// <summary>
        /// Built on first read from _SkillNames and SpeciesName; assigning Parent directly keeps
        /// the cached array, and only AddParent clears it.
        /// </summary>
        [JsonIgnore]
        public Skill[] StartingSkills { get { return _StartingSkills ??= Skill.Lookup(Parent, _SkillNames, SpeciesName); } }
        /// <summary>
        /// One group per talent the species gets; a group of several is a choice of one.
        /// </summary>
        [JsonIgnore]
        public List<List<Talent>> StartingTalents { get { return _TalentNames.Select(x => Talent.Lookup(Parent, x)).ToList(); } }
        /// <summary>
        /// Pairs each career with its row's highest roll, such as (Noble, 30) for Humans, and
        /// caches the list, whereas StartingTalents calls Talent.Lookup again on every read.
        /// </summary>
        [JsonIgnore]
        public List<(Career, int)> AvailableCareers { get { return _AvailableCareers ??= _CareerTable.Select(x => (Career.Lookup(Parent, x.Item1), x.Item2)).ToList(); } }
        /// <summary>
        /// Every instance comes through the constructor's switch, which never leaves _CareerTable
        /// empty, and every table ends at 100, so this is 100 for each species.
        /// </summary>
        [JsonIgnore]
        public int MaxRoll { get { return _CareerTable.Last().Item2; } }
        /// <summary>
        /// The career on the species table row that a roll lands on, as a new copy.
        /// </summary>
        public Career GetCareer(int roll)
        {
            // Takes the first row whose highest roll is at least roll: a Human 26 skips Scholar
            // (10) and Watchman (25) and gets Noble (30). A roll above the last row makes First
            // throw InvalidOperationException; zero or less gets the first row.
            return Career.Lookup(Parent, _CareerTable.First(x => x.Item2 >= roll).Item1);
        }
        public string Names(Random rnd)
        {
            // Next(length) gives 0 to length minus one, so each name is equally likely.
            return _Names[rnd.Next(_Names.Length)];
        }

        [JsonIgnore]
        public int CostToAddToCharacter { get { return 0; } }
        /// <summary>
        /// False once the character has a species, so AddToCharacter never replaces one;
        /// ForceAddToCharacter does, overwriting the earlier values.
        /// </summary>
        [JsonIgnore]
        public bool CanAddToCharacter { get { return Parent != null && Parent.Species == null; } }
        public void AddToCharacter()
        {
            if (!CanAddToCharacter)
                return;
            ForceAddToCharacter();
        }
        /// <summary>
        /// Makes this the character's species and sets the species' base values on it.
        /// </summary>
        public void ForceAddToCharacter()
        {
            // This object's Newtonsoft form is just SpeciesName, since every other member is
            // JsonIgnore.
            Parent!.Species = this;
            FirebaseHandler.UpdateField(Parent.Id, "{\"Species\":<FirebaseReplace>}", this);
            // Index i of BaseCharacteristics is paired with Parent.Characteristics[i], so the
            // character's list has to keep the WS to Fel order of GetBaseCharacteristics and hold
            // no more than ten entries, or the array index throws. Any earlier starting value is
            // replaced, not added to.
            for (int i = 0; i < Parent.Characteristics.Count; i++)
            {
                Parent.Characteristics[i].StartingValue.UnmodifiedValue = BaseCharacteristics[i];
            }
            Parent.Fate = Fate;
            Parent.Resilience = Resilience;
            Parent.Movement = Movement;
            // Walk and Run derive from Movement: a Human's 4 gives Walk 8 and Run 16, a Dwarf's 3
            // gives 6 and 12.
            Parent.Walk = 2 * Movement;
            Parent.Run = 4 * Movement;
            Parent.WoundsStrengthMultiplier = WoundsStrengthMultiplier;
            Parent.WoundsToughnessMultiplier = WoundsToughnessMultiplier;
            Parent.WoundsWillpowerMultiplier = WoundsWillpowerMultiplier;
        }

        /// <summary>
        /// Each factory is Lookup with a fixed name; HumanReiklander yields SpeciesName "Human".
        /// </summary>
        public static Species HumanReiklander(Character parent) { return new Species(parent, "Human"); }
        public static Species Dwarf(Character parent) { return new Species(parent, "Dwarf"); }
        public static Species Halfling(Character parent) { return new Species(parent, "Halfling"); }
        public static Species HighElf(Character parent) { return new Species(parent, "High Elf"); }
        public static Species WoodElf(Character parent) { return new Species(parent, "Wood Elf"); }
        /// <summary>
        /// Takes a name of RandomSpeciesTable, in any case; throws for any other.
        /// </summary>
        public static Species Lookup(Character parent, string name)
        {
            // Every call builds a new instance with fresh, empty caches.
            return new Species(parent, name);
        }

        /// <summary>
        /// Private, so outside code gets a Species only from Lookup, the factories or Newtonsoft,
        /// which uses this constructor because of the attribute.
        /// </summary>
        [JsonConstructor]
        private Species(Character? parent, string speciesName)
        {
            Parent = parent;
            // Trimming and lower-casing let " Wood ELF " match; SpeciesName is then set to the
            // canonical spelling, so the saved name is always one of the five cases below.
            switch (speciesName.Trim().ToLower())
            {
                case "human":
                    SpeciesName = "Human";
                    BaseCharacteristics = new[] { 20, 20, 20, 20, 20, 20, 20, 20, 20, 20 };
                    (Fate, Resilience, ExtraPoints, Movement) = (2, 1, 3, 4);
                    (WoundsStrengthMultiplier, WoundsToughnessMultiplier, WoundsWillpowerMultiplier) = (1, 2, 1);
                    RandomTalentCount = 3;
                    (BaseAge, AgeDiceAmount, BaseHeight, HeightDiceAmount) = (15, 1, 145, 2);
                    _SkillNames = new[] { "Animal Care", "Charm", "Cool", "Evaluate", "Gossip", "Haggle", "Language (Bretonnian)", "Language (Wastelander)", "Leadership", "Lore (Reikland)", "Melee (Basic)", "Ranged (Bow)" };
                    // Each string is passed whole to Talent.Lookup, so "Savvy or Suave" is one
                    // entry of StartingTalents, and Humans get two groups.
                    _TalentNames = new[] { "Doomed", "Savvy or Suave" };
                    _CareerTable = new[] { ("Scholar", 10), ("Watchman", 25), ("Noble", 30), ("Hunter", 45), ("Road Warden", 55), ("Boatman", 70), ("Thief", 85), ("Soldier", 100) };
                    // A Human hair roll of 5 passes thresholds 2, 3 and 4 and lands on (6, "Golden
                    // Brown"); 20, the top of 2d10, is the last threshold.
                    HairColor = new[] { (2, "White Blond"), (3, "Golden Blond"), (4, "Red Blond"), (6, "Golden Brown"), (8, "Light Brown"), (11, "Dark Brown"), (14, "Black"), (16, "Auburn"), (18, "Red"), (19, "Grey"), (20, "White") };
                    EyeColor = new[] { (2, "Pale Grey"), (3, "Grey Blue"), (4, "Green"), (7, "Blue"), (11, "Light Brown"), (14, "Brown"), (17, "Dark Brown"), (19, "Grey"), (20, "Black") };
                    _Names = new[] { "Adelheid", "Bertolt", "Clemens", "Dagmar", "Ernst", "Friedhelm", "Gretchen", "Henrik", "Ilse", "Jakob" };
                    break;
                case "dwarf":
                    SpeciesName = "Dwarf";
                    // By index: WS 30, BS 20, S 20, T 30, I 20, Ag 10, Dex 30, Int 20, WP 40, Fel
                    // 10.
                    BaseCharacteristics = new[] { 30, 20, 20, 30, 20, 10, 30, 20, 40, 10 };
                    (Fate, Resilience, ExtraPoints, Movement) = (0, 2, 2, 3);
                    (WoundsStrengthMultiplier, WoundsToughnessMultiplier, WoundsWillpowerMultiplier) = (1, 2, 1);
                    RandomTalentCount = 0;
                    (BaseAge, AgeDiceAmount, BaseHeight, HeightDiceAmount) = (15, 10, 130, 1);
                    _SkillNames = new[] { "Consume Alcohol", "Cool", "Endurance", "Entertain (Storytelling)", "Evaluate", "Intimidate", "Language (Khazalid)", "Lore (Dwarfs)", "Lore (Geology)", "Lore (Metallurgy)", "Melee (Basic)", "Trade (Smith)" };
                    _TalentNames = new[] { "Magic Resistance", "Night Vision", "Read/Write or Relentless", "Resolute or Strong-minded", "Sturdy" };
                    _CareerTable = new[] { ("Scholar", 10), ("Watchman", 30), ("Noble", 35), ("Hunter", 45), ("Road Warden", 55), ("Boatman", 60), ("Thief", 70), ("Soldier", 100) };
                    HairColor = new[] { (3, "White"), (4, "Grey"), (5, "Pale Blond"), (7, "Golden"), (9, "Copper"), (12, "Bronze"), (15, "Brown"), (17, "Dark Brown"), (19, "Reddish Brown"), (20, "Black") };
                    EyeColor = new[] { (3, "Coal"), (5, "Lead"), (8, "Steel"), (11, "Blue"), (14, "Earth Brown"), (17, "Dark Brown"), (19, "Hazel"), (20, "Green") };
                    _Names = new[] { "Bardin", "Dimzad", "Grimna", "Helgar", "Kazrik", "Morgrim", "Snorri", "Thorgrim" };
                    break;
                case "halfling":
                    SpeciesName = "Halfling";
                    BaseCharacteristics = new[] { 10, 30, 10, 20, 20, 20, 30, 20, 30, 30 };
                    (Fate, Resilience, ExtraPoints, Movement) = (0, 2, 3, 3);
                    (WoundsStrengthMultiplier, WoundsToughnessMultiplier, WoundsWillpowerMultiplier) = (0, 2, 1);
                    RandomTalentCount = 2;
                    (BaseAge, AgeDiceAmount, BaseHeight, HeightDiceAmount) = (15, 5, 94, 1);
                    _SkillNames = new[] { "Charm", "Consume Alcohol", "Dodge", "Gamble", "Haggle", "Intuition", "Language (Mootish)", "Lore (Reikland)", "Perception", "Sleight of Hand", "Stealth (Rural)", "Trade (Cook)" };
                    _TalentNames = new[] { "Acute Sense (Taste)", "Night Vision", "Resistance (Chaos)", "Small" };
                    // Seven rows with no Road Warden, so a Halfling never rolls that career.
                    _CareerTable = new[] { ("Scholar", 10), ("Watchman", 25), ("Noble", 28), ("Hunter", 40), ("Boatman", 55), ("Thief", 80), ("Soldier", 100) };
                    HairColor = new[] { (3, "Grey"), (5, "Flaxen"), (7, "Russet"), (10, "Honey"), (13, "Chestnut"), (16, "Ginger"), (18, "Mustard"), (20, "Almond") };
                    EyeColor = new[] { (3, "Light Grey"), (5, "Grey"), (8, "Pale Blue"), (11, "Blue"), (14, "Green"), (17, "Hazel"), (19, "Brown"), (20, "Dark Brown") };
                    _Names = new[] { "Barnabas", "Esmeralda", "Hamlo", "Lily", "Marigold", "Pip", "Rosamund", "Theodo" };
                    break;
                case "high elf":
                    SpeciesName = "High Elf";
                    BaseCharacteristics = new[] { 30, 30, 20, 20, 40, 30, 30, 30, 30, 20 };
                    (Fate, Resilience, ExtraPoints, Movement) = (0, 0, 2, 5);
                    (WoundsStrengthMultiplier, WoundsToughnessMultiplier, WoundsWillpowerMultiplier) = (1, 2, 1);
                    RandomTalentCount = 0;
                    (BaseAge, AgeDiceAmount, BaseHeight, HeightDiceAmount) = (30, 10, 180, 1);
                    _SkillNames = new[] { "Cool", "Entertain (Singing)", "Evaluate", "Language (Eltharin)", "Leadership", "Melee (Basic)", "Navigation", "Perception", "Play (Lute)", "Ranged (Bow)", "Sail (Caravel)", "Swim" };
                    _TalentNames = new[] { "Acute Sense (Sight)", "Coolheaded or Savvy", "Night Vision", "Second Sight or Sixth Sense", "Read/Write" };
                    // Only five rows, with Scholar up to 25 and Noble 26 to 50, so half of all
                    // High Elf rolls give one of those two.
                    _CareerTable = new[] { ("Scholar", 25), ("Noble", 50), ("Boatman", 70), ("Hunter", 80), ("Soldier", 100) };
                    HairColor = new[] { (3, "Silver"), (5, "White"), (8, "Pale Blond"), (12, "Blond"), (15, "Yellow Blond"), (17, "Copper Blond"), (19, "Red Blond"), (20, "Auburn") };
                    EyeColor = new[] { (3, "Jet"), (5, "Amethyst"), (8, "Aquamarine"), (11, "Sapphire"), (14, "Turquoise"), (17, "Emerald"), (19, "Amber"), (20, "Copper") };
                    _Names = new[] { "Aelira", "Caladon", "Eldrion", "Faelen", "Ithiel", "Larien", "Seraphel", "Vaelis" };
                    break;
                case "wood elf":
                    SpeciesName = "Wood Elf";
                    // High Elf and Wood Elf share these base values, movement, wounds, age and
                    // height; they differ in skills, talents, careers, colours and names.
                    BaseCharacteristics = new[] { 30, 30, 20, 20, 40, 30, 30, 30, 30, 20 };
                    (Fate, Resilience, ExtraPoints, Movement) = (0, 0, 2, 5);
                    (WoundsStrengthMultiplier, WoundsToughnessMultiplier, WoundsWillpowerMultiplier) = (1, 2, 1);
                    RandomTalentCount = 0;
                    (BaseAge, AgeDiceAmount, BaseHeight, HeightDiceAmount) = (30, 10, 180, 1);
                    _SkillNames = new[] { "Athletics", "Climb", "Endurance", "Entertain (Singing)", "Intimidate", "Language (Eltharin)", "Melee (Basic)", "Outdoor Survival", "Perception", "Ranged (Bow)", "Stealth (Rural)", "Track" };
                    _TalentNames = new[] { "Acute Sense (Sight)", "Hardy or Second Sight", "Night Vision", "Read/Write or Very Resilient", "Rover" };
                    // Hunter comes first here, unlike the catalogue order, so it takes rolls up to
                    // 40, since GetCareer reads rows top down.
                    _CareerTable = new[] { ("Hunter", 40), ("Scholar", 50), ("Thief", 65), ("Noble", 70), ("Soldier", 100) };
                    HairColor = new[] { (3, "Birch Silver"), (5, "Ash Blond"), (8, "Rose Blond"), (11, "Honey Blond"), (14, "Brown"), (16, "Mahogany"), (18, "Dark Brown"), (20, "Black") };
                    EyeColor = new[] { (3, "Ivory"), (5, "Charcoal"), (8, "Ivy Green"), (11, "Mossy Green"), (14, "Chestnut"), (17, "Dark Brown"), (19, "Tan"), (20, "Sandy Brown") };
                    _Names = new[] { "Aradiel", "Briallen", "Cyrael", "Dathen", "Elowen", "Fennil", "Ilthara", "Naeris" };
                    break;
                default:
                    // Any other name throws KeyNotFoundException, both from Lookup and during JSON
                    // loading, since both pass through this constructor.
                    throw new KeyNotFoundException(speciesName + " is not a known species");
            }
        }
    }
}
