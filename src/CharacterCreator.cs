/*
 * Builds a Character step by step through a chain of stage interfaces. Each method changes the
 * shared character and returns the same object, typed as the next stage, so a caller can only call
 * steps in the order the interfaces allow. BuildRandom drives the whole chain with random choices,
 * while CharacterBuilder hands a caller the first stage so choices can be made by hand. One Random
 * instance, seeded or not, feeds every roll. Fields remember the rolls offered to the caller
 * (species, careers, characteristics and random talents), so later choices can be checked against
 * them for bonus XP or applied. Create ends the chain and returns the character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WFRP_Backend
{
    /// <summary>
    /// Several stages share a method name, such as AvailableSkills, RandomSkillAllocation or
    /// RandomCharacteristics. These are implemented explicitly, so which body runs depends on the
    /// interface type the previous step returned.
    /// </summary>
    public class CharacterCreator :
                                    ISelectSpeciesStage,
                                    ISelectCareerStage,
                                    ISelectCharacteristicsStage,
                                    ISelectExtraPointsStage,
                                    ISelectSpeciesSkillsStageOne,
                                    ISelectSpeciesSkillsStageTwo,
                                    ISelectSpeciesTalentsStage,
                                    ISelectRandomTalentsStage,
                                    ISelectSkillAllocationStage,
                                    ISelectTalentStage,
                                    ISelectCharacteristicsAllocationStage,
                                    ISelectStartingWealthStage,
                                    ISelectNameStage,
                                    ISelectAgeStage,
                                    ISelectHeightStage,
                                    ISelectHairColorStage,
                                    ISelectEyeColorStage,
                                    IFinalStage,
                                    ISelectCosmeticStage
    {
        /// <summary>
        /// The character that every stage writes to, and that Create returns.
        /// </summary>
        readonly Character _char;
        /// <summary>
        /// Source of every random roll. With a seed, the same sequence of calls yields the same
        /// character.
        /// </summary>
        readonly Random _rnd;
        /// <summary>
        /// Species name produced by RandomSpecies(out). SelectSpecies gives 20 XP when the chosen
        /// species matches it.
        /// </summary>
        string RolledSpecies;
        /// <summary>
        /// Career names offered by RandomCareer(out): null before the first roll, then one name,
        /// then three. Career uses its size to choose the XP bonus.
        /// </summary>
        List<string>? rolledCareer = null;
        /// <summary>
        /// Values from RolledCharacteristics(out), compared with the values later passed to
        /// RolledCharacteristics(params).
        /// </summary>
        int[]? RolledCharacteristicsValues = null;
        /// <summary>
        /// Rows from the random-talent AvailableTalents. Choose indexes into them, so that call
        /// must come first.
        /// </summary>
        Talent[][]? rolledTalents;
        /// <summary>
        /// Private, so a creator is only made by BuildRandom or CharacterBuilder.
        /// </summary>
        CharacterCreator(string uid, int? Seed = null)
        {

            _char = new Character(uid);
            _rnd = Seed != null ? new Random(Seed.Value) : new Random();
        }





        /// <summary>
        /// Repeated names in this chain reach different bodies. The first two RandomSkillAllocation
        /// calls hit the species-skill stages (three skills at three advances, then three more at
        /// five). The third spends forty career skill advances. The first RandomCharacteristics
        /// rolls values, and the second gives five career characteristic advances instead.
        /// </summary>
        public static Character BuildRandom(string uid = "", int? seed = null)
        {
            var creator = new CharacterCreator(uid, seed);
            return creator
                .RandomSpecies()
                .RandomCareer()
                .RandomCharacteristics()
                .RandomExtraPointsAllocation()
                .RandomSkillAllocation()
                .RandomSkillAllocation()
                .RandomTalents()
                .RandomRandomTalents()
                .RandomSkillAllocation()
                .RandomTalent()
.RandomCharacteristics()
.RandomWealth()
.RandomName()
.RandomAge()
.RandomHeight()
.RandomHairColor()
.RandomEyeColor()
.Create();
        }

        /// <summary>
        /// Starts a hand-driven build at the species stage.
        /// </summary>
        public static ISelectSpeciesStage CharacterBuilder(string uid, int? Seed = null)
        {
            return new CharacterCreator(uid, Seed);
        }
        #region ISelect Stages

        public IFinalStage AddXP(int XP)
        {
            // Adds XP and writes how long the call took, in milliseconds, to the console.
            var before = DateTime.UtcNow;
            _char.AddXP(XP);
            Console.WriteLine($"AddXP:{(DateTime.UtcNow - before).TotalMilliseconds}ms");
            return this;
        }

        /// <summary>
        /// Each pair is a skill name, matched against the career skills' ToString text, and how
        /// many advances to force on it. An unknown name throws ArgumentException, and pairs
        /// applied before it stay applied.
        /// </summary>
        public ISelectTalentStage AllocateSkills((string, int)[] SkillsAllocation)
        {
            foreach (var (name, times) in SkillsAllocation)
            {
                var s = _char.Career.AvailableSkills.Find(x => x.ToString() == name);
                if (s == null)
                {
                    throw new ArgumentException($"{name} is not learnable like this");
                }
                for (int i = 0; i < times; i++)
                {
                    s.ForceAddToCharacter();
                }
            }
            return this;
        }

        /// <summary>
        /// Lists the first career level's skill groups as text. Extra skills are removed from every
        /// group and each is appended as its own one-item group, so none appears twice. For
        /// example, groups [A,B] and [C] with extra skill B become [A], [C], [B]. A group left
        /// empty stays in the result.
        /// </summary>
        public ISelectSkillAllocationStage AvailableSkills(out string[][] AvailableSkills)
        {
            var matrix = _char.Career
                .Skills[0]
                .Select(x => x.Select(xx => xx.ToString()).ToList())
                .ToList();
            var extraSkills = _char.Career
                            .AvailableExtraSkills
                            .Select(x => x.ToString())
                            .ToList();

            extraSkills
                .ForEach(x =>
                {
                    matrix
                    .ForEach(xx => xx.Remove(x));
                });
            var longer = new List<List<string>>();
            longer.AddRange(matrix);
            longer.AddRange(extraSkills
                .Select(x => new List<string>() { x }));

            AvailableSkills = longer
                .Select(x => x.ToArray())
                .ToArray();
            return this;
        }

        /// <summary>
        /// Career talent names the character does not hold yet.
        /// </summary>
        public ISelectTalentStage AvailableTalents(out string[] Talent)
        {
            Talent = _char.Career
                .AvailableTalents
                .FindAll(x => !_char.HasTalent(x.Name))
                .Select(x => x.Name)
                .ToArray();
            return this;
        }

        /// <summary>
        /// Species starting talents as rows. RandomTalents treats a row of several talents as a
        /// pick of one.
        /// </summary>
        public ISelectSpeciesTalentsStage AvailableTalents(out Talent[][] AvailableTalents)
        {
            AvailableTalents = _char.Species
                .StartingTalents
                .Select(x => x.ToArray())
                .ToArray();
            return this;
        }

        /// <summary>
        /// Applies the named career. If it was among the rolled careers, XP is added: 50 when one
        /// career was rolled, 25 once three were rolled. A career not rolled, or no roll at all,
        /// earns nothing.
        /// </summary>
        public ISelectCharacteristicsStage Career(string CareerName)
        {
            WFRP_Backend.Career
                .Lookup(_char, CareerName)
                .ForceAddToCharacter();
            if (rolledCareer != null && rolledCareer.Contains(CareerName))
            {
                if (rolledCareer.Count == 1)
                {
                    _char.AddXP(50);
                }
                else
                {
                    _char.AddXP(25);
                }
            }
            return this;
        }

        public Character Create()
        {
            // Sets current wounds to the maximum before handing back the character.
            _char.Wounds = _char.MaxWounds;
            return _char;
        }

        public ISelectCareerStage Dwarf()
        {
            // The species shortcuts each apply one fixed species; Human uses the Reiklander
            // variant.
            Species.Dwarf(_char).ForceAddToCharacter();
            return this;
        }

        public ISelectExtraPointsStage ExtraPoints(out int AvailableExtraPoints)
        {
            AvailableExtraPoints = _char.Species.ExtraPoints;
            return this;
        }

        public ISelectSpeciesSkillsStageOne ExtraPointsAllocate(int ExtraFate)
        {
            // ExtraFate goes to Fate and the rest of the species' extra points to Resilience. With
            // 3 extra points and ExtraFate 1, Fate gains 1 and Resilience gains 2.
            _char.Fate += ExtraFate;
            _char.Resilience += _char.Species.ExtraPoints - ExtraFate;
            return this;
        }

        public ISelectCareerStage Halfling()
        {
            Species.Halfling(_char).ForceAddToCharacter();
            return this;
        }

        public ISelectCareerStage HighElf()
        {
            Species.HighElf(_char).ForceAddToCharacter();
            return this;
        }

        public ISelectCareerStage Human()
        {
            Species.HumanReiklander(_char).ForceAddToCharacter();
            return this;
        }

        public ISelectHeightStage RandomAge()
        {
            // Age is the species base plus a Dice.RollD10 roll using the species' dice count.
            _char.Age = _char.Species.BaseAge + Dice.RollD10(_char.Species.AgeDiceAmount, _rnd);
            return this;
        }

        public ISelectCharacteristicsStage RandomCareer()
        {
            // Rolls 1 to the species' MaxRoll inclusive, because Random.Next's upper bound is
            // exclusive, and lets the species map the number to a career.
            int maxRoll = _char.Species.MaxRoll;
            int roll = _rnd.Next(1, maxRoll + 1);
            var career = _char.Species.GetCareer(roll);
            return TakeRolledCareer(career);
        }

        /// <summary>
        /// Shared by RandomCareer and SuperRandomCareer. It adds the career, its first-level
        /// trappings and the class's starting trappings, then the 50 XP paid for taking a rolled
        /// career.
        /// </summary>
        private ISelectCharacteristicsStage TakeRolledCareer(Career career)
        {
            career.ForceAddToCharacter();
            career.Trappings[0].ForEach(x => x.ForceAddToCharacter()); //starting trappings
            Trapping.GetStartingTrappings(_char, career.Class)
                .ForEach(x => x.ForceAddToCharacter());

            _char.AddXP(50);
            return this;
        }

        public ISelectExtraPointsStage RandomCharacteristics()
        {
            // Adds a Dice.RollD10 roll with count 2 to each characteristic's unmodified starting
            // value, so values already set by the species are kept.
            foreach (var item in _char.Characteristics)
            {
                item.StartingValue.UnmodifiedValue += Dice.RollD10(2, _rnd);
            }
            return this;
        }

        public ISelectSpeciesSkillsStageOne RandomExtraPointsAllocation()
        {
            // Picks from 0 to ExtraPoints inclusive for fate; the rest goes to resilience.
            int fate = _rnd.Next(_char.Species.ExtraPoints + 1);
            int resilience = _char.Species.ExtraPoints - fate;
            _char.Fate += fate;
            _char.Resilience += resilience;
            return this;
        }

        public IFinalStage RandomEyeColor()
        {
            // Takes the first row whose threshold is at least the roll, so the rows act as rising
            // cumulative bounds.
            int roll = Dice.RollD10(2, _rnd);
            _char.Eyes = _char.Species.EyeColor.First(x => x.Item1 >= roll).Item2;
            return this;
        }

        public ISelectEyeColorStage RandomHairColor()
        {
            int roll = Dice.RollD10(2, _rnd);
            // Same threshold lookup as RandomEyeColor, over the species hair table.
            _char.Hair = _char.Species.HairColor.First(x => x.Item1 >= roll).Item2;
            return this;
        }

        public ISelectHairColorStage RandomHeight()
        {
            // The dice total is treated as inches and converted to centimetres with 2.54 before
            // being added to the base height, and the cast drops the fraction. A roll of 7 adds
            // 17.78, stored as 17.
            _char.Height = _char.Species.BaseHeight + (int)(2.54f * Dice.RollD10(_char.Species.HeightDiceAmount, _rnd));
            return this;
        }

        public ISelectAgeStage RandomName()
        {
            _char.Name = _char.Species.Names(_rnd);
            return this;
        }

        public ISelectSkillAllocationStage RandomRandomTalents()
        {
            // Adds one talent per species random-talent slot. A roll of 1 to 100 picks a table row
            // and talents already held are removed from it. If none remain, stepping i back rolls
            // that slot again.
            for (int i = 0; i < _char.Species.RandomTalentCount; i++)
            {
                var roll = _rnd.Next(1, 101);
                var table = Talent.RandomTalent(_char, roll);
                table.RemoveAll(x => _char.HasTalent(x.Name));
                if (table.Count == 0)
                {
                    i--;
                    continue;
                }
                // Picks uniformly among the remaining talents of the row.
                int rolled = _rnd.Next(0, table.Count);
                table[rolled].ForceAddToCharacter();
            }
            return this;
        }

        public ISelectTalentStage RandomSkillAllocation()
        {
            // Forty career skill advances, each on a random skill. times counts picks per skill; t
            // is 0 for a skill not yet picked, since TryGetValue then leaves it at default. Once a
            // skill has 11 picks, further draws of it are retried without counting, so no skill
            // exceeds 11.
            Dictionary<string, int> times = new Dictionary<string, int>();
            for (int i = 0; i < 40; i++)
            {
                var list = _char.Career.AvailableSkills;

                var s = list[_rnd.Next(list.Count)];
                if (times.TryGetValue(s.ToString()!, out int t))
                {
                    if (t > 10)
                    {
                        i--;
                        continue;
                    }
                }
                s.ForceAddToCharacter();
                times[s.ToString()!] = t + 1;
            }
            return this;
        }

        public ISelectCareerStage RandomSpecies()
        {
            // Rolls 1 to 100 against the species table's cumulative thresholds; with rows (90, A)
            // and (94, B), a 92 gives B.
            int roll = _rnd.Next(1, 101);
            Species.Lookup(_char, Species.RandomSpeciesTable.First(x => x.Item1 >= roll).Item2).ForceAddToCharacter();
            return this;
        }

        public ISelectCareerStage RandomSpecies(out string RolledSpecies)
        {
            // Only rolls and records the species without applying it. The caller then picks
            // through SelectSpecies, which pays 20 XP for taking the rolled one.
            int roll = _rnd.Next(1, 101);
            var species = Species.Lookup(_char, Species.RandomSpeciesTable.First(x => x.Item1 >= roll).Item2);
            RolledSpecies = species.SpeciesName;
            this.RolledSpecies = RolledSpecies;

            return this;
        }

        public ISelectCharacteristicsAllocationStage RandomTalent()
        {
            // Draws career talents until one can still be taken (Max above TimesTaken) and adds
            // it. A full talent is removed from the list and the draw repeats, and when none are
            // left the method throws.
            var table = _char.Career.AvailableTalents;
            while (table.Count > 0)
            {
                var n = _rnd.Next(table.Count);
                var t = table[n];
                if (t.Max > t.TimesTaken)
                {
                    t.ForceAddToCharacter();
                    return this;
                }
                table.Remove(t);
            }
            throw new Exception("Could not add any");
        }

        public ISelectRandomTalentsStage RandomTalents()
        {
            // Each starting-talent row adds one talent: its only one, or one at random when the
            // row offers a choice.
            foreach (var item in _char.Species.StartingTalents)
            {
                if (item.Count == 1)
                {
                    item[0].ForceAddToCharacter();
                    continue;
                }
                int rolled = _rnd.Next(item.Count);
                item[rolled].ForceAddToCharacter();
            }

            return this;
        }

        public ISelectNameStage RandomWealth()
        {
            // Sets starting money by career status. Brass adds copper from a roll with twice the
            // tier as dice count, Silver adds silver with the tier as count, and Gold adds one
            // gold. Any other standing adds nothing.
            switch (_char.Career.CurrentStatus.Stand)
            {
                case Status.Standing.Brass:
                    _char.Copper += Dice.RollD10(2 * _char.Career.CurrentStatus.Tier, _rnd);
                    break;
                case Status.Standing.Silver:
                    _char.Silver += Dice.RollD10(_char.Career.CurrentStatus.Tier, _rnd);
                    break;
                case Status.Standing.Gold:
                    _char.Gold += 1;
                    break;
            }
            return this;
        }

        public ISelectExtraPointsStage RolledCharacteristics(params int[] Rolls)
        {
            // Pays 25 XP for using rolled values and 25 more if they match the last
            // RolledCharacteristics(out) roll. With no stored roll the flag stays true, so both
            // are paid. Each value is then added to the matching characteristic's starting value,
            // in list order.
            bool matchesStoredRoll = true;
            if (RolledCharacteristicsValues != null)
            {
                for (int i = 0; i < Rolls.Length; i++)
                {
                    if (Rolls[i] != RolledCharacteristicsValues[i])
                    {
                        matchesStoredRoll = false; break;
                    }
                }
            }

            _char.AddXP(25);
            if (matchesStoredRoll)
            {
                _char.AddXP(25);
            }
            for (int i = 0; i < _char.Characteristics.Count; i++)
            {
                _char.Characteristics[i].StartingValue.UnmodifiedValue += Rolls[i];
            }

            return this;
        }

        public ISelectSpeciesTalentsStage SelectSkills(params string[] Skills)
        {
            // Gives each named skill five forced advances, using only the first lookup match.
            foreach (var item in Skills)
            {
                var s = Skill.Lookup(_char, item).First();
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
            }
            return this;
        }

        public ISelectCareerStage SelectSpecies(string speciesName)
        {
            var species = Species.Lookup(_char, speciesName);
            species.ForceAddToCharacter();
            // Pays 20 XP when the chosen species is the one RandomSpecies(out) rolled.
            if (species.SpeciesName == RolledSpecies)
            {
                _char.AddXP(20);
            }
            return this;
        }

        public ISelectRandomTalentsStage SelectTalents(params string[] Talents)
        {
            foreach (var item in Talents)
            {
                Talent.Lookup(_char, item).First().ForceAddToCharacter();
            }
            return this;
        }

        public ISelectHeightStage SetAge(int Age)
        {
            _char.Age = Age;
            return this;
        }

        public ISelectExtraPointsStage SetCharacteristics(params int[] Values)
        {
            // Sets each starting value outright, in characteristic order, rather than adding to it
            // as the rolled versions do.
            for (int i = 0; i < _char.Characteristics.Count; i++)
            {
                _char.Characteristics[i].StartingValue.Value = Values[i];
            }
            return this;
        }

        public IFinalStage SetEyeColor(string EyeColor)
        {
            _char.Eyes = EyeColor;
            return this;
        }

        public ISelectEyeColorStage SetHairColor(string HairColor)
        {
            _char.Hair = HairColor;
            return this;
        }

        public ISelectHairColorStage SetHeight(int Feet, int Inches)
        {
            // Converts feet and inches to centimetres and truncates: 5 ft 6 in is 152.4 + 15.24 =
            // 167.64, stored as 167.
            _char.Height = (int)(Feet * 30.48 + (Inches * 2.54));
            return this;
        }

        public ISelectNameStage SetWealth(int Copper, int Silver, int Gold)
        {
            // Replaces Money with the three coin counts combined through Trapping.MoneyConverter.
            _char.Money = Trapping.MoneyConverter(Copper, Silver, Gold);
            return this;
        }

        public ISelectSpeciesStage SpeciesTable(out (int, string)[] speciesTable)
        {
            // Exposes the same table RandomSpecies rolls on.
            speciesTable = Species.RandomSpeciesTable;
            return this;
        }

        public ISelectCareerStage WoodElf()
        {
            Species.WoodElf(_char).ForceAddToCharacter();

            return this;
        }

        ISelectSpeciesSkillsStageTwo ISelectSpeciesSkillsStageTwo.AvailableSkills(out Skill[] AvailableSkill)
        {
            // Species starting skills the character has not yet advanced, offered for the second
            // pick.
            AvailableSkill = _char.Species
                .StartingSkills
                .Where(x => !_char.HasAdvancedSkill(x.Name, x.Specialisation))
                .ToArray();
            return this;
        }

        ISelectSpeciesSkillsStageOne ISelectSpeciesSkillsStageOne.AvailableSkills(out Skill[] AvailableSkill)
        {
            // Stage one offers every species starting skill.
            AvailableSkill = _char.Species.StartingSkills;
            return this;
        }

        ISelectStartingWealthStage ISelectCharacteristicsAllocationStage.RandomCharacteristics()
        {
            // Five advances among the characteristics the career allows, each chosen at random, so
            // one characteristic can receive several.
            var characs = _char.Characteristics
                .ToList()
                .FindAll(x => _char.Career.CharacteristicIsAvailable(x.ShortName));
            for (int i = 0; i < 5; i++)
            {
                characs[_rnd.Next(characs.Count)].ForceAdvance();
            }
            return this;
        }

        ISelectSpeciesTalentsStage ISelectSpeciesSkillsStageTwo.RandomSkillAllocation()
        {
            // Three distinct species skills not yet advanced, with five forced advances each.
            // Drawn skills are removed from the local copy so none is drawn twice, and a skill
            // already advanced is skipped and its slot redrawn.
            var skills = _char.Species
                .StartingSkills
                .ToList();
            for (int i = 0; i < 3; i++)
            {
                int r = _rnd.Next(skills.Count);
                var skill = skills[r];
                skills.RemoveAt(r);
                if (_char.HasAdvancedSkill(skill.Name, skill.Specialisation))
                {
                    i--;
                    continue;
                }
                var before = skill.SourceName;
                skill.SourceName = before;
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.SourceName = before;
            }
            return this;
        }

        ISelectSpeciesSkillsStageTwo ISelectSpeciesSkillsStageOne.RandomSkillAllocation()
        {
            // Same draw as the stage-two version, but with three advances each. SourceName is
            // cleared during the advances and restored afterwards, so the skill object keeps its
            // own source name.
            var skills = _char.Species
                .StartingSkills
                .ToList();
            for (int i = 0; i < 3; i++)
            {
                int r = _rnd.Next(skills.Count);
                var skill = skills[r];
                skills.RemoveAt(r);
                if (_char.HasAdvancedSkill(skill.Name, skill.Specialisation))
                {
                    i--;
                    continue;
                }
                var before = skill.SourceName;
                skill.SourceName = "";
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.ForceAddToCharacter();
                skill.SourceName = before;
            }
            return this;
        }

        ISelectSpeciesSkillsStageTwo ISelectSpeciesSkillsStageOne.SelectSkills(string[] Skills)
        {
            // Three forced advances per named skill, with SourceName cleared during them as in the
            // random stage-one allocation.
            foreach (var item in Skills)
            {
                var s = Skill.Lookup(_char, item).First();
                var before = s.SourceName;
                s.SourceName = "";
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
                s.ForceAddToCharacter();
                s.SourceName = before;
            }
            return this;
        }

        ISelectCharacteristicsAllocationStage ISelectTalentStage.SelectTalent(string Tal)
        {
            // Adds the first talent the lookup returns for the name.
            Talent.Lookup(_char, Tal)[0].ForceAddToCharacter();
            return this;
        }

        public ISelectCareerStage GetCareerTable(out (Career, int)[] table)
        {
            // Returns the species career rows with their thresholds, clearing Parent on each
            // career.
            table = _char.Species.AvailableCareers.ToArray();
            foreach (var item in table)
            {
                item.Item1.Parent = null;
            }
            return this;
        }

        public ISelectCareerStage RandomCareer(out string[] rolledCareer)
        {
            // First call rolls one career. The second call adds two more, rerolling any name
            // already in the list, so the result is three distinct careers. Later calls return the
            // list unchanged. Rolls use the last row's threshold as the top, and the name comes
            // from the first row whose threshold reaches the roll.
            if (this.rolledCareer == null)// first time
            {
                var max = _char.Species.AvailableCareers.Last().Item2;
                int roll = _rnd.Next(1, max + 1);
                this.rolledCareer = new() { _char.Species.AvailableCareers.First(x => x.Item2 >= roll).Item1.MainName };
                rolledCareer = this.rolledCareer.ToArray();
                return this;
            }
            if (this.rolledCareer.Count == 1)
            {
                for (int i = 0; i < 2; i++)
                {
                    var max = _char.Species.AvailableCareers.Last().Item2;
                    int roll = _rnd.Next(1, max + 1);
                    var name = _char.Species.AvailableCareers.First(x => x.Item2 >= roll).Item1.MainName;
                    if (this.rolledCareer.Contains(name))
                    {
                        i--;
                        continue;
                    }
                    this.rolledCareer.Add(name);
                }
                rolledCareer = this.rolledCareer.ToArray();
                return this;
            }
            rolledCareer = this.rolledCareer.ToArray();
            return this;
        }

        public ISelectCharacteristicsStage BaseCharacteristics(out Characteristic[] baseCharacteristics)
        {
            // The characteristics as they stand before any roll is added.
            baseCharacteristics = _char.Characteristics.ToArray();
            return this;
        }

        public ISelectCharacteristicsStage RolledCharacteristics(out int[] Rolls)
        {
            // Rolls one value per characteristic and keeps the array so
            // RolledCharacteristics(params) can check it.
            Rolls = new int[_char.Characteristics.Count];
            for (int i = 0; i < Rolls.Length; i++)
            {
                Rolls[i] = Dice.RollD10(2, _rnd);
            }
            RolledCharacteristicsValues = Rolls;
            return this;
        }

        public ISelectExtraPointsStage FateAndResilience(out int Fate, out int Resilience)
        {
            // Reports Fate and Resilience as they currently stand.
            Fate = _char.Fate;
            Resilience = _char.Resilience;
            return this;
        }
        ISelectRandomTalentsStage ISelectRandomTalentsStage.AvailableTalents(out Talent[][] RandomTalents)
        {
            // Rolls one row per species random-talent slot. A row is rerolled when all its talents
            // are already held, or when its names joined with '#' equal an earlier row's, so the
            // caller sees distinct rows. The rows are kept for Choose.
            var table = new Talent[_char.Species.RandomTalentCount][];

            List<string> rolled = new();

            for (int i = 0; i < table.Length; i++)
            {
                int number = _rnd.Next(1, 101);
                var availableTalent = Talent.RandomTalent(_char, number) //get all available talent rolls
                    .Where(x => !_char.HasTalent(x.Name)) //remove taken talents
                    .ToArray();
                if (availableTalent.Length == 0)
                {
                    i--;
                    continue;
                }
                var checkingString = string.Join('#', availableTalent.Select(x => x.Name));
                if (rolled.Contains(checkingString))
                {
                    i--;
                    continue;
                }
                rolled.Add(checkingString);
                table[i] = availableTalent; //add to return
            }
            RandomTalents = table;
            rolledTalents = table;
            return this;
        }

        public ISelectSkillAllocationStage Choose(bool[][] choices)
        {
            // For each row, adds the talent at the first true flag; a row with no true flag adds
            // nothing. choices needs at least as many entries per row as rolledTalents has.
            for (int i = 0; i < rolledTalents!.Length; i++)
            {
                for (int x = 0; x < rolledTalents[i].Length; x++)
                {
                    if (choices[i][x])
                    {
                        rolledTalents[i][x].ForceAddToCharacter();
                        break;
                    }
                }
            }

            return this;
        }





        public ISelectCharacteristicsAllocationStage AvailableCharacteristic(out string[] cha)
        {
            // Short names of the characteristics the career allows.
            cha = _char.Career.AvailableCharacteristic.ToArray();
            return this;
        }

        public ISelectStartingWealthStage SelectCharacteristics((string, int)[] choices)
        {
            // Advances each named characteristic the given number of times.
            foreach (var (name, times) in choices)
            {
                var charac = _char.GetCharacteristic(name);
                for (int i = 0; i < times; i++)
                {
                    charac.ForceAdvance();
                }
            }
            return this;
        }

        public ISelectCosmeticStage EnterCosmeticSimultainusly()
        {
            // Switches to the cosmetic stage interface without changing anything.
            return this;
        }

        public ISelectNameStage GetRandomName(out string RandomName)
        {
            // Generates a name without storing it; SetName stores the one chosen.
            RandomName = _char.Species.Names(_rnd);
            return this;
        }

        public ISelectAgeStage SetName(string Name)
        {
            _char.Name = Name;
            return this;
        }

        public IFinalStage GoToFinal()
        {
            // Switches to the final stage interface without changing anything.
            return this;
        }

        /// <summary>
        /// Like RandomCareer, but the roll is over the whole career catalogue rather than the
        /// species table.
        /// </summary>
        public ISelectCharacteristicsStage SuperRandomCareer()
        {
            // Each catalogue name is equally likely.
            var names = WFRP_Backend.Career.GetAllCareerLocal(null).Select(x => x.MainName).ToList();
            return TakeRolledCareer(WFRP_Backend.Career.Lookup(_char, names[_rnd.Next(names.Count)]));
        }

        /// <summary>
        /// Spreads the forty advances evenly over the first skill of each group of the first
        /// career level; the first groups take any remainder.
        /// </summary>
        public ISelectTalentStage EvenSkillAllocation()
        {
            // Uses only the first skill of each group. With 6 groups, 40 / 6 = 6 and 40 % 6 = 4,
            // so groups 0 to 3 get 7 and groups 4 and 5 get 6, totalling 40.
            var names = _char.Career.Skills[0].Select(x => x[0].ToString()).ToArray();
            return AllocateSkills(names.Select((name, i) => (name, 40 / names.Length + (i < 40 % names.Length ? 1 : 0))).ToArray());
        }

        public ISelectHairColorStage SetHeight(int HeightInCm)
        {
            _char.Height = HeightInCm;
            return this;
        }

        /// <summary>
        /// Buys, at random, what the current career offers and the XP pays for, until the next
        /// purchase would take more than XP from what the character had.
        /// </summary>
        private IFinalStage SpendXPOn(int XP, bool skills, bool talents, bool characteristics)
        {
            // keep is the XP floor. With 300 current and XP 100, purchases stop once another would
            // leave less than 200. The floor is 0 when XP exceeds the balance.
            int keep = Math.Max(_char.XpCurrent - XP, 0);
            while (true)
            {
                // Options are rebuilt on each pass because costs, and what can still advance,
                // change after every purchase. The loop ends only when no option fits above the
                // floor, so it relies on each purchase lowering XpCurrent.
                var options = new List<(int Cost, Action Buy)>();
                if (skills)
                    options.AddRange(_char.Career.AvailableSkills
                        .Select(x => _char.GetSkill(x.Name, x.Specialisation) ?? x)
                        .Where(x => x.CanAdvance)
                        .Select(x => (x.CostToAdvance, _char.HasSkill(x.Name, x.Specialisation) ? (Action)x.Advance : x.AddToCharacter)));
                if (talents)
                    options.AddRange(_char.Career.AvailableTalents.Where(x => x.CanAdvance).Select(x => (x.CostToAdvance, (Action)x.Advance)));
                if (characteristics)
                    options.AddRange(_char.Characteristics.Where(x => x.CanAdvance).Select(x => (x.CostToAdvance, (Action)x.Advance)));
                options.RemoveAll(x => _char.XpCurrent - x.Cost < keep);
                if (options.Count == 0)
                    return this;
                options[_rnd.Next(options.Count)].Buy();
            }
        }

        public IFinalStage SpendXPOnSkills(int XP)
        {
            return SpendXPOn(XP, true, false, false);
        }

        public IFinalStage SpendXPOnTalents(int XP)
        {
            return SpendXPOn(XP, false, true, false);
        }

        /// <summary>
        /// Spends all current XP on the career's skills, talents and characteristics.
        /// </summary>
        public IFinalStage SpendXP()
        {
            return SpendXPOn(_char.XpCurrent, true, true, true);
        }

        public IFinalStage LvlCareer()
        {
            // Advances the current career to its next level.
            _char.Career.Advance();
            return this;
        }

        public IFinalStage ChangeToCareer(string NewCareer)
        {
            // Unlike Career, this uses AddToCharacter rather than the forced version and gives no
            // XP.
            WFRP_Backend.Career.Lookup(_char, NewCareer).AddToCharacter();
            return this;
        }
        #endregion

        public ISelectSkillAllocationStage SelectRandomTalents(string[] talents)
        {
            // Adds the first lookup match for each name.
            foreach (var item in talents)
            {
                Talent.Lookup(_char, item).First().ForceAddToCharacter();
            }
            return this;
        }
    }
}
