namespace WFRP_Backend
{
    /// <summary>
    /// A element that has effects
    /// </summary>
    public interface IEffectable
    {
        public uint GetEffectID();
        public T GetEffectModifiers<T>(string name, T val);
    }

    /// <summary>
    /// Each stage returns the next stage interface, so the creation steps can only be called in
    /// order. Methods returning their own stage only give information.
    /// </summary>
    public interface ISelectSpeciesTalentsStage
    {
        public ISelectRandomTalentsStage RandomTalents();
        /// <summary>
        /// Selects talent based on papameter
        /// </summary>
        /// <param name="Talents">Names of talents that should be selected</param>
        /// <returns>Selected species talents</returns>
        public ISelectRandomTalentsStage SelectTalents(string[] Talents);
        public ISelectSpeciesTalentsStage AvailableTalents(out Talent[][] AvailableTalents);
    }

    /// <summary>
    /// Select characteristics through rolls or random
    /// </summary>
    public interface ISelectCharacteristicsStage
    {
        /// <summary>
        /// Returns baseCharacteristics without affecting the order of stages
        /// </summary>
        /// <param name="baseCharacteristics"></param>
        /// <returns></returns>
        public ISelectCharacteristicsStage BaseCharacteristics(out Characteristic[] baseCharacteristics);
        /// <returns>Stage to allocate characteristics for the randomly generated values</returns>
        public ISelectExtraPointsStage RandomCharacteristics();
        /// <summary>
        /// Generates values based on the parameter and goes to the next stage to allocate these values
        /// </summary>
        /// <param name="Rolls"></param>
        /// <returns></returns>
        public ISelectExtraPointsStage RolledCharacteristics(int[] Rolls);
        /// <summary>
        /// Generates values and goes to the next stage to allocate these values
        /// </summary>
        /// <param name="Rolls"></param>
        public ISelectCharacteristicsStage RolledCharacteristics(out int[] Rolls);
        /// <summary>
        /// Selects the characteristics based on the values given
        /// </summary>
        /// <param name="Rolls"></param>
        public ISelectExtraPointsStage SetCharacteristics(int[] Rolls);
    }

    public interface ISelectExtraPointsStage
    {
        public ISelectSpeciesSkillsStageOne RandomExtraPointsAllocation();
        public ISelectSpeciesSkillsStageOne ExtraPointsAllocate(int Fate);
        public ISelectExtraPointsStage ExtraPoints(out int AvailableExtraPoints);
        public ISelectExtraPointsStage FateAndResilience(out int Fate, out int Resilience);
    }

    public interface ISelectSkillAllocationStage
    {
        public ISelectTalentStage RandomSkillAllocation();
        /// <summary>
        /// Each pair is a skill name and the points given to it.
        /// </summary>
        public ISelectTalentStage AllocateSkills((string Skill, int Points)[] SkillsAllocation);
        public ISelectTalentStage EvenSkillAllocation();
        public ISelectSkillAllocationStage AvailableSkills(out string[][] AvailableSkills);
    }

    public interface ISelectTalentStage
    {
        public ISelectCharacteristicsAllocationStage RandomTalent();
        public ISelectCharacteristicsAllocationStage SelectTalent(string Talent);
        public ISelectTalentStage AvailableTalents(out string[] Talent);
    }

    public interface ISelectCharacteristicsAllocationStage
    {
        public ISelectStartingWealthStage RandomCharacteristics();
        /// <summary>
        /// Each pair is a characteristic name and the points given to it.
        /// </summary>
        public ISelectStartingWealthStage SelectCharacteristics((string, int)[] choices);
        public ISelectCharacteristicsAllocationStage AvailableCharacteristic(out string[] cha);
    }

    public interface ISelectStartingWealthStage
    {
        public ISelectNameStage RandomWealth();
        public ISelectNameStage SetWealth(int Copper, int Silver, int Gold);
    }

    public interface ISelectRandomTalentsStage
    {
        public ISelectSkillAllocationStage RandomRandomTalents();
        public ISelectRandomTalentsStage AvailableTalents(out Talent[][] RandomTalents);
        /// <summary>
        /// Jagged flags, presumably matching the layout of the AvailableTalents groups.
        /// </summary>
        public ISelectSkillAllocationStage Choose(bool[][] choices);
        public ISelectSkillAllocationStage SelectRandomTalents(string[] talents);
    }

    public interface ISelectSpeciesSkillsStageOne
    {
        public ISelectSpeciesSkillsStageTwo RandomSkillAllocation();
        public ISelectSpeciesSkillsStageTwo SelectSkills(string[] Skills);
        public ISelectSpeciesSkillsStageOne AvailableSkills(out Skill[] AvailableSkill);
    }

    public interface ISelectSpeciesSkillsStageTwo
    {
        public ISelectSpeciesTalentsStage RandomSkillAllocation();
        public ISelectSpeciesTalentsStage SelectSkills(string[] Skills);
        public ISelectSpeciesSkillsStageTwo AvailableSkills(out Skill[] AvailableSkill);
    }

    /// <summary>
    /// Names your character
    /// </summary>
    public interface ISelectNameStage
    {
        public ISelectAgeStage RandomName();
        public ISelectAgeStage SetName(string Name);
        public ISelectNameStage GetRandomName(out string RandomName);
        /// <summary>
        /// Skips the fixed age, height, hair and eye order and allows them in any order before
        /// GoToFinal.
        /// </summary>
        public ISelectCosmeticStage EnterCosmeticSimultainusly();
    }

    /// <summary>
    /// Enters all the cosmetic stages without having to go back and forth
    /// </summary>
    public interface ISelectCosmeticStage : ISelectAgeStage, ISelectHairColorStage, ISelectEyeColorStage, ISelectHeightStage, ISelectNameStage
    {
        IFinalStage GoToFinal();
    }

    public interface ISelectAgeStage
    {
        ISelectHeightStage RandomAge();
        ISelectHeightStage SetAge(int Age);
    }

    public interface ISelectHeightStage
    {
        ISelectHairColorStage RandomHeight();
        /// <summary>
        /// Sets the height via cm
        /// </summary>
        /// <param name="HeightInCm"></param>
        /// <returns></returns>
        ISelectHairColorStage SetHeight(int HeightInCm);
        ISelectHairColorStage SetHeight(int Feet, int Inches);
    }

    public interface ISelectHairColorStage
    {
        ISelectEyeColorStage RandomHairColor();
        ISelectEyeColorStage SetHairColor(string HairColor);
    }

    public interface ISelectEyeColorStage
    {
        /// <summary>
        /// Eye colour is the last cosmetic step, so it leads straight to the final stage.
        /// </summary>
        IFinalStage RandomEyeColor();
        IFinalStage SetEyeColor(string EyeColor);
    }

    /// <summary>
    /// Gives you the chance to select the species
    /// </summary>
    public interface ISelectSpeciesStage
    {
        /// <summary>
        /// Chooses the species human
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage Human();

        /// <summary>
        /// Chooses the species dwarf
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage Dwarf();

        /// <summary>
        /// Chooses the species halfling
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage Halfling();

        /// <summary>
        /// Chooses the species high elf
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage HighElf();

        /// <summary>
        /// Chooses the species wood elf
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage WoodElf();

        /// <summary>
        /// Chooses a random species from all 5 species
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage RandomSpecies();

        /// <summary>
        /// Gives access to the species table
        /// </summary>
        /// <returns></returns>
        public ISelectSpeciesStage SpeciesTable(out (int d100, string Name)[] speciesTable);

        /// <summary>
        /// Chooses a random species from all 5 species and returns their name
        /// </summary>
        /// <returns></returns>
        public ISelectCareerStage RandomSpecies(out string RolledSpecies);

        /// <summary>
        /// Selects by name instead of the fixed species methods.
        /// </summary>
        public ISelectCareerStage SelectSpecies(string speciesName);
    }


    /// <summary>
    /// Gives you the chance to select the career for your character
    /// </summary>
    public interface ISelectCareerStage
    {
        /// <summary>
        /// Selects a random career
        /// </summary>
        /// <returns>A ISelectCharacteristicsStage which represents the step to select the characteristics of the character</returns>
        public ISelectCharacteristicsStage RandomCareer();

        /// <summary>
        /// Selects a random career where the random species could be selected aswell
        /// </summary>
        /// <returns>A ISelectCharacteristicsStage which represents the step to select the characteristics of the character</returns>
        public ISelectCharacteristicsStage SuperRandomCareer();

        /// <summary>
        /// Selects a career
        /// </summary>
        /// <param name="CareerName"></param>
        /// <returns>A ISelectCharacteristicsStage which represents the step to select the characteristics of the character</returns>
        public ISelectCharacteristicsStage Career(string CareerName);

        /// <summary>
        /// Returns the career table with its d100 values without moving to the next stage.
        /// </summary>
        public ISelectCareerStage GetCareerTable(out (Career Career, int d100)[] table);

        /// <summary>
        /// Selects a random career (and species) and saves the rolled species
        /// </summary>
        /// <param name="rolledSpecies"></param>
        /// <returns></returns>
        public ISelectCareerStage RandomCareer(out string[] rolledSpecies);
    }

    /// <summary>
    /// Final stage in the chain, allows for some extra commands linked to the finished character
    /// </summary>
    public interface IFinalStage
    {
        /// <summary>
        /// Ends the chain and returns the built character. The other methods change it beforehand
        /// and return the same stage.
        /// </summary>
        Character Create();
        IFinalStage AddXP(int XP);
        IFinalStage SpendXPOnSkills(int XP);
        IFinalStage SpendXPOnTalents(int XP);
        IFinalStage SpendXP();
        IFinalStage LvlCareer();
        IFinalStage ChangeToCareer(string NewCareer);
    }

    /// <summary>
    /// Shared by components whose owning character is attached after construction or
    /// deserialization.
    /// </summary>
    public interface ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public Character? Parent { get; set; }
        public void AddParent(Character Parent);
    }

    public interface IAddable : ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public int CostToAddToCharacter { get; }
        [Newtonsoft.Json.JsonIgnore]
        public bool CanAddToCharacter { get; }
        public void AddToCharacter();
        public void ForceAddToCharacter();
    }

    /// <summary>
    /// Removal is offered only for elements that can also be added.
    /// </summary>
    public interface IRemovable : IAddable, ICharacterElement
    {
        public void RemoveFromCharacter();
    }

    public interface IAdvanceable : ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public int CostToAdvance { get; }
        [Newtonsoft.Json.JsonIgnore]
        public bool CanAdvance { get; }
        public void Advance();
        public void ForceAdvance();
    }
}
