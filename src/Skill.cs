/*
 * Defines a character skill: a catalogue of skill templates, a parser that turns strings such as
 * "Lore (Law or Theology)" into copies of those templates, and the rules for pricing and buying
 * advancements with XP. GetAllSkillsLocal builds every template, and the lazy SkillDictonary cache
 * indexes them once by lower-cased name and specialisation. Lookup deep-copies cache entries
 * through a JSON round trip, stamps each copy with a source name and binds it to a character with
 * AddParent. Advance and AddToCharacter check the character's XP and career, spend XP, bump the
 * Advancements property and pass the change to FirebaseHandler. Every instance method that reads
 * or writes the character needs Parent set first; the cached templates have none and are only
 * handed out as copies.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// The debugger shows the name and the chosen specialisation, for example "Melee Brawling", or
    /// the name and an empty slot for an unspecialised skill.
    /// </summary>
    [DebuggerDisplay("{Name} {Specialisation}")]
    public class Skill : IAddable, ICharacterElement, IAdvanceable
    {
        /// <summary>
        /// Newtonsoft.Json includes this private field because of JsonProperty, while the public
        /// SourceName wrapper is ignored. A JSON round trip therefore restores the value straight
        /// into the field and never runs the setter, so deserialising a copy sends no update to
        /// FirebaseHandler.
        /// </summary>
        [JsonProperty]
        private string _SourceName = "";
        /// <summary>
        /// Parent is left out of JSON, so a copy made through DeepCopy always starts with no parent.
        /// </summary>
        [JsonIgnore]
        public Character Parent { get; set; }
        /// <summary>
        /// Marks the skill as part of the starting basic set; GetAllBasicSkillsLocal keeps only
        /// skills whose flag is true.
        /// </summary>
        public Property<bool> Basic;
        /// <summary>
        /// Number of advances bought. It is added to the characteristic in CurrentValue and picks
        /// the row of CostArray in CostToAdvance; both buying paths raise it by exactly one per
        /// call.
        /// </summary>
        public Property<int> Advancements;
        public Property<string> SpecialConditionsForBonusSL;
        /// <summary>
        /// Added to the table price in CostToAdvance, so a value of -5 turns a 15 XP step into 10.
        /// </summary>
        public Property<int> XpCostModifier;
        /// <summary>
        /// Flat amount added to characteristic plus advancements before PercentageModifier scales
        /// the sum in CurrentValue.
        /// </summary>
        public Property<int> TotalModifier;
        /// <summary>
        /// Whole-number percentage applied after the flat sum in CurrentValue; 10 means times 1.1
        /// and -100 brings the value to 0.
        /// </summary>
        public Property<int> PercentageModifier;
        /// <summary>
        /// Re-points Parent on the skill and on all six Property fields. Lookup calls it after
        /// every DeepCopy because Parent is not serialised; it assumes the Property fields are
        /// already non-null, either from the main constructor or from the JSON.
        /// </summary>
        public void AddParent(Character parent)
        {
            Parent = parent;
            Basic.Parent = parent;
            Advancements.Parent = parent;
            SpecialConditionsForBonusSL.Parent = parent;
            XpCostModifier.Parent = parent;
            TotalModifier.Parent = parent;
            PercentageModifier.Parent = parent;
        }
        /// <summary>
        /// Builds one concrete skill and creates its six Property fields, each keyed by a string
        /// derived from the skill's identity.
        /// </summary>
        public Skill(Character parent, string name, string description, string characteristicShortName, string[] specialisations, string specialisation, bool basic, string sourceName = "")
        {
            // Parent is set before SourceName, so with a non-null parent a sourceName that differs
            // from the initial value of _SourceName makes the setter call
            // FirebaseHandler.UpdateSkillField during construction.
            Parent = parent;
            Name = name;
            Description = description;
            CharacteristicShortName = characteristicShortName;
            Specialisations = specialisations;
            Specialisation = specialisation;
            SourceName = sourceName;

            // The key joins name, specialisation and characteristic; Replace collapses the double
            // space left by an empty specialisation. For example, "Melee", "Basic", "WS" gives
            // "Melee Basic WS Basic", and "Athletics", "", "Ag" gives "Athletics Ag Basic".
            Basic = new Property<bool>($"{name} {specialisation} {characteristicShortName} Basic".Replace("  "," "), parent, basic);
            Advancements = new Property<int>($"{name} {specialisation} {characteristicShortName} Advancements".Replace("  " ," "), parent, 0);
            SpecialConditionsForBonusSL = new Property<string>($"{name} {specialisation} {characteristicShortName} SpecialConditionsForBonusSL".Replace("  "," "), parent);
            XpCostModifier = new Property<int>($"{name} {specialisation} {characteristicShortName} XpCostModifier".Replace("  "," "), parent, 0);
            // These two keys leave out the characteristic short name and are not passed through
            // Replace, so they follow a different pattern from the four above.
            TotalModifier = new Property<int>($"{name} {specialisation} TotalModifier", parent, 0);
            PercentageModifier = new Property<int>($"{name} {specialisation} PercentageModifier", parent, 0);
        }
        /// <summary>
        /// This parameterless constructor is the one Newtonsoft.Json uses when DeepCopy deserialises
        /// a copy. The Property fields stay null until the JSON fills them.
        /// </summary>
        public Skill()
        {

        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string CharacteristicShortName { get; set; }
        /// <summary>
        /// Holds the full list of alternatives, not only the chosen one; every skill from one
        /// CreateSkills call receives the same array instance.
        /// </summary>
        public string[] Specialisations { get; set; }
        /// <summary>
        /// The chosen specialisation; an empty string for skills built without alternatives, which
        /// is also the key they get in the lookup cache.
        /// </summary>
        public string Specialisation { get; set; }

        /// <summary>
        /// Not serialised itself; the value travels in _SourceName. It is compared with the
        /// career's MainName in ForceAdvance and ForceAddToCharacter to decide whether the career
        /// records the pick.
        /// </summary>
        [JsonIgnore]
        public string SourceName
        {
            get { return _SourceName; }
            set
            {
                // Keeps the old value so that assigning the same source again causes no write.
                var t = _SourceName;
                _SourceName = value;
                // A write happens only when the value really changes and the skill belongs to a
                // character; cached templates and fresh copies have no Parent, so setting their
                // source stays local.
                if (t != value && Parent != null)
                    FirebaseHandler.UpdateSkillField(Parent.Id, this,
                        "{\"_SourceName\":<FirebaseReplace>}"
                        , _SourceName);
            }
        }
        /// <summary>
        /// Produces "Melee(Brawling)" with no space before the bracket, or just "Athletics".
        /// IsCareerMainSkill and the career PickSkill calls rely on this exact text.
        /// </summary>
        public override string ToString()
        {
            if (Specialisation != "")
                return Name + "(" + Specialisation + ")";
            else
                return Name;
        }
        /// <summary>
        /// Constructs a list of skills to be used by a character
        /// </summary>
        /// <param name="name"></param>
        /// <param name="Description"></param>
        /// <param name="characteristicShortName"></param>
        /// <param name="specilications"></param>
        /// <param name="basic"></param>
        /// <param name="source"></param>
        public static List<Skill>CreateSkills(Character parent, string name, string Description, string characteristicShortName, string[] specilications, bool basic, string source = "")
        {
            // With no alternatives, one skill is returned with an empty Specialisation, still
            // carrying the empty array. A null array throws NullReferenceException here.
            if (specilications.Length == 0)
            {
                return new List<Skill>{
                    new Skill(parent,name, Description,
                    characteristicShortName,
                    specilications,
                    "",
                    basic,
                    source)
                };
            }


            // Otherwise one skill is made per entry, in array order; for example, the five Ride
            // entries give five Ride skills that differ only in Specialisation and in their
            // Property keys.
            var list = new List<Skill>();

            foreach ( var Specialisation in specilications )
            {
                list.Add(new Skill(parent,name, Description,
                    characteristicShortName, 
                    specilications, 
                    Specialisation,
                    basic,
                    source));
            }
            return list;
        }

        /// <summary>
        /// Returns all skills
        /// </summary>
        /// <param name="parent"> null is used when loading characters</param>
        /// <param name="source"></param>
        /// <returns></returns>
        public static List<Skill> GetAllSkillsLocal(Character parent, string source = "")
        {
            // Builds a fresh set of skill objects on every call, each bound to the given parent
            // and source. The insertion order here is the order the lookup cache sees, which
            // matters when two entries share a name and specialisation.
            var list = new List<Skill>();

            list.AddRange(CreateSkills(parent, "Animal Care",
                "The Animal Care Skill lets you tend and care for animals, and heal them should they fall sick or become wounded. <br>Having a single Advance in Animal Care means you can keep animals healthy without needing to Test. You can also enact an Animal Care Test to identify and resolve problems with animals, such as:<br>\t• Spotting an illness.<br>\t• Understanding reasons for fractiousness or discomfort.<br>\t• Determining the quality of the animal.<br>\t• Heal Intelligence Bonus + SL Wounds (Note: an animal can only benefit from one healing roll after each encounter).<br>\t• Staunching a Bleeding condition.<br>\t• Preparing the animal for display.<br>In combat, you may appraise an enemy animal with an Animal Care Test. If successful, you and all you inform gain +10 to hit IV 118 when attacking that animal — or anyone using it as a mount — until the end of your next turn, as you point out loose tack, a limp from a niggling wound, or highlight some other weakness or vulnerability. Animal Care may only provide a maximum of +10 to hit per animal, no matter how many Tests are made to spot weaknesses.", "Int",
                new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Animal Training",
                "Animal Training represents your understanding of a particular type of animal, and your ability to train them.A successful use of the Skill allows you to identify the Trained abilities possessed by an animal belonging to your Specialisation(see page 118).The Animal Training Skill also allows you to undertake the Animal Training Endeavour between adventures(see page 196).<br>In combat, a successful Opposed Animal Training/Willpower Test allows you to intimidate a single animal belonging to your Specialisation; you cause Fear in the animal targeted until the end of your next turn(see page 190). When causing Fear in this way, you may subsequently use your Animal Training Skill instead of Melee when defending against your target; with your GM’s approval you may also use Animal Training to attack your target, issuing specific commands.", "Int",
                new String[] { "Demigryph", "Dog", "Horse", "Pegasus", "Pigeon" }, false, source));

            // Arts, Entertainment, Languages and the other specialisation arrays are static fields
            // declared further down; their initialisers have run by the time any static method of
            // the type executes.
            list.AddRange(CreateSkills(parent, "Art",
                "Create works of art in your chosen medium.<br>Not having access to appropriate Trade Tools will incur a penalty to your Test.The SL achieved determines the quality of the final piece.For complicated or large works of art, an Extended Test may be required.The Art Skill has little use in combat, but marble busts make marvellous improvised weapons.", "Dex",
                Arts, true, source));

            list.AddRange(CreateSkills(parent, "Athletics", "Your ability to run, jump and move with speed or grace, and to perform any general physical activity.Refer to Moving(see page 164) for details on using Athletics in combat movement.", "Ag",
                new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Bribery",
                "Your ability to judge how likely a person is to accept a bribe, and how best to offer the bribe so they will accept it.<br>A successful Bribery Test tells you if a target may be bribed. If so, your GM will secretly determine the price of their cooperation using the target’s Earnings(see page 52), increasing the amount according to their usual honesty and the risk involved in taking the bribe.You then guess that target amount and the GM will tell you if the price is higher, lower, or equal. Each SL from your initial Bribery Test gives you another guess.At the end of this process, you determine how much money to offer, based on what you have gleaned."
                , "Fel", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Channelling",
                "The Channelling Skill measures your ability to call upon and control the various Winds of Magic, and is solely used by the magic rules.Channelling is a special skill in that it is both Grouped, allowing for Specialisations, and also ungrouped, for those not properly trained to channel magic.See Chapter 8: Magic for details concerning this.",
                "WP", new string[] { "Aqshy", "Azyr", "Chamon", "Dhar", "Ghur", "Ghyran", "Hysh", "Shyish", "Ulgu", "Hedgecraft" }, false, source));

            list.AddRange(CreateSkills(parent, "Charm",
                "Charm makes people think favourably of you, your opinions, and proposed actions.Passing an Opposed Charm / Cool Test allows you to influence the behaviour of one or more targets, up to a maximum number equal to your Fellowship Bonus + SL, affecting those with the lowest Willpower first.If a target is amenable to your Charm, the Test will be uncontested.<br>Your GM may permit you to use Charm in Combat if they think your foes might be susceptible to you pleading for your life or making persuasive arguments to stop the violence(although good luck charming a Goblin)!<br>If you use Charm as your Action, calculate the number of targets affected as normal.If you use it to defend, you only affect your attacker.If you succeed, any affected targets will not attack you this round and you gain + 1 Advantage as normal.You may do this in successive rounds until you choose to stop or fail a Charm Test, after which your words carry no more weight."
                , "Fel", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Charm Animal", "Your aptitude for befriending, quickly calming, or subjugating animals.<br>Passing a Charm Animal Test allows you to influence the behaviour of one or more animals, to a maximum of Willpower Bonus + SL.If the target animals are naturally docile, this Test may be uncontested, but it will generally be Opposed by the target’s Willpower.<br>In combat, you may use Charm Animal when facing animals. If you succeed, any affected targets will not attack you this Round and you gain + 1 Advantage.You may do this in successive rounds until you choose to stop or fail a Charm Test, after which the creature’s instincts take over and you have no further influence."
                , "WP", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Climb", "The ability to ascend steep or vertical surfaces.<br>If time isn’t an issue, and a climb is relatively easy, anyone with Climb Skill is automatically assumed to be able to climb any reasonably small height.<br>For any other climbing, refer to page 165, which also handles Climbing during combat.You may even find yourself climbing large opponents, though whether that is prudent is debatable."
                , "S", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Consume Alcohol", "Your ability to handle alcohol without letting it cloud your judgment or render you senseless.<br>After each alcoholic drink make a Consume Alcohol Test, modified by the strength of the drink.For each Test you fail, you suffer a –10 penalty to WS, BS, Ag, Dex, and Int, to a maximum of –30 per Characteristic.After you fail a number of Tests equal to your Toughness Bonus, you are Stinking Drunk.Roll on the following table to see what happens: <br> 1-2 ‘Marienburgher’s Courage!’: Gain a bonus of + 20 to your Cool Skill.<br>3-4 ‘You’re My Besht Mate!’: Ignore all your existing Prejudices and Animosities(see page 190).<br>5-6 ‘Why’s Everything Wobbling!’: On your Turn, you can either Move or take an Action, but not both(see page 157).<br>7-8 ‘I’ll Take Yer All On!’: Gain Animosity (Everybody!)(see page 190).<br>9-10 ‘How Did I Get here?’: You wake up the next day, massively hungover, with little memory of what transpired.The GM and other players with you will fill in the embarrassing gaps if you investigate. Pass a Consume Alcohol Test or also gain a Poisoned Condition(see page 169).<br>After not drinking for an hour, enact a Challenging (+0) Consume Alcohol Test.The effects of being drunk will wear off after 10–SL hours, with any Characteristic modifiers for being drunk lost over that time.After all effects wear off, enact another Challenging(+0) Consume Alcohol Test.You now gain a hangover, which is an Fatigued Condition that cannot be removed for 5–SL hours.<br>You may expend 1 Resolve point to ignore the negative modifiers of being drunk until the end of the next round(see page 171)."
                , "T", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Cool", "Cool allows you to remain calm under stress, resist fear when faced with horror, and stick to your convictions.<br>Cool is generally used to resist other Skills — Charm, Intimidate, and similar — but you may also be required to make a Cool Test when faced with anything forcing you to do something you would rather not. Cool is also the primary Skill used to limit Psychology(see page 190)."
                , "WP", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Dodge", "Dodge is your ability to avoid things, through ducking, diving, and moving quickly, and is used extensively to sidestep falling rocks, incoming weapons, unexpected traps, and the like.<br>In combat, Dodge is generally used to resist attacks or avoid damage.Refer to Chapter 5: Rules for more on this."
                , "Ag", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Drive", "Drive lets you guide vehicles — most commonly simple carts and lumbering coaches, not to mention the more ‘experimental’ creations of the Imperial Engineers — along the roads of the Empire with as little incident as possible.<br>Under normal circumstances, if you possess the Drive Skill, there is no need to Test.If conditions are less than ideal — perhaps the road is in poor condition, or the weather is terrible — a Drive Test will be required.If you do not possess the Drive Skill, you may be required to make a Test to carry out even basic manoeuvres. An Astounding Failure(-6) on a Drive Test means something bad has happened.Roll on the following table: <br>1-2 Snapped Harness: One horse (or equivalent) breaks free; reduce speed accordingly.<br>3-5 Jolted Carriage: Passengers suffer 1 Wound and fragile cargos might be damaged.<br>6-8 Broken Wheel: Pass a Drive Test every round to avoid Crashing.Two - wheeled vehicles with a Broken Wheel Crash automatically.<br>9-10 Broken Axle: The vehicle goes out of control and Crashes.<br>Crashing: Occupants of Crashing vehicles usually suffer 2d10 Wounds modified by Toughness Bonus and Armour Points unless the vehicle was moving slowly(as determined by the GM).Crashed vehicles must be repaired by someone with an appropriate Trade Skill, such as Trade (Carpenter) or Trade (Cartwright).Spare wheels can be installed by anyone with a Drive Test or with an appropriate Trade Test.<br>In combat, Drive may be used if circumstances allow — for instance, if the party is in a coach being raided by outlaws, and you wish to ram an enemy, or outrun them(see page 165)."
                , "Ag", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Endurance", "The Endurance Skill is called upon when you must endure hardship, withstand deprivation, sit without moving for long periods of time, or survive harsh environments.In particular, Endurance is Tested to resist or recover from various Conditions (see page 167) and helps you recover lost Wounds. Refer to Chapter 5: Rules for more on this."
                , "T", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Entertain",
                "Allows you to delight crowds with the spoken word, perhaps by singing, acting, or attempting a few jokes.A successful use of the Entertain Skill means you have entertained patrons near enough to hear you; the SL indicates how well you have done.<br>In combat, it is unlikely that Entertain will be of much use, although you may come up with an interesting way to use Entertain(Acting) to confuse or mislead your opponents."
                , "Fel", Entertainment, true, source));


            list.AddRange(CreateSkills(parent, "Evaluate", "Lets you determine the value of rare artefacts, unusual trade goods, and works of art.Everybody is assumed to know the relative worth of general items, but a successful use of the Evaluate allows you to identify the value of curious and unique items.A successful Evaluate Test may also alert you if the goods (or coins) you are studying are counterfeit — this Test will usually be Opposed by the forger’s SL on their Art or Trade Test.Your GM may apply modifiers based on just how rare or obscure the item is, or on your character’s particular expertise or background."
                , "Int", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Gamble", "Allows you to measure the likelihood that a bet will pay off, as well as successfully engage in various games of chance.<br>To represent a gambling match, all players make a Gamble Test — applying any appropriate modifiers for familiarity with the game — and the player with the highest SL wins.On a tie, any lower scoring players drop out, and those remaining enact another Gamble Test, repeating this process until you have a winner.<br>If you wish to influence the game through less honest mechanics, see Sleight of Hand."
                , "Int", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Gossip", "You can quickly ferret out interesting and useful news, and spread rumours of your own.A successful Gossip Test means you have found out one useful piece of information, which your GM can impart to you, about the local area.Each SL either offers you an additional piece of information, or the chance to spread a rumour to a number of individuals equal to your Fellowship Bonus.The time required for a Gossip Test depends on how circumspect the players are being, and how busy the area is, as determined by the GM.<br>It is unlikely that Gossip will be much use in combat, but if your attacker happens to be local, and you happen to know something really juicy…"
                , "Fel", new string[0], true, source));


            list.AddRange(CreateSkills(parent, "Haggle", "Haggle allows you to secure better deals when negotiating with others.In general, Haggle is used to see whether you do, or do not, make a good deal, most commonly with an Opposed Haggle Test.Specifically, it can be used when shopping to secure better prices.For information on this, refer to Chapter 11: Consumers’ Guide."
                , "Fel", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Heal", "You’ve been trained to deal with injuries and diseases. A successful Heal Test allows you to do one of the following: <br>• Diagnose an illness, infection, or disease.<br>• Treat a disease(see page 188).<br>• Heal wounds equal to your Intelligence Bonus + SL(Note: a patient can only benefit from one Heal roll after each encounter).If sterile liquids or appropriate poultices and dressings are used, no Infection will develop from the injury (see page 181).<br>• Staunch a Bleeding Condition, with each SL removing an extra Bleeding Condition.<br>A Failed Heal Test can potentially cause Wounds if your Intelligence Bonus + SL totals less than 0.On an Astounding Failure, your patient will also contract a Minor Infection(see page 187).<br>If administering to someone who has a disease, a successful Heal Test ensures that you do not contract the disease for that day. Each SL also prevents one other character encountering the patient that day from catching the disease.For each full day the patient spends resting under your care, the duration of the disease is reduced by one, to a minimum of one.For more information see Disease and Infection in Chapter 5: Rules.<br>Certain injuries require Surgery; see the Surgery Talent for details.For more information on healing wounds, refer to Injury in Chapter 5: Rules.<br>Your GM may apply modifiers to Heal Tests to reflect the virulence of the disease, the suitability of conditions and materials, or the stress of your circumstances.If healing during combat, Tests will likely be Challenging(+0) at the very least."
                , "Int", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Intimidate", "Allows you to coerce or frighten sentient creatures. The precise manner of initiating an Intimidate Test depends on context: while it is generally accompanied by an overt threat, sometimes a subtle implication or even a look is enough.Intimidate is almost always Opposed by your target’s Cool Skill; if successful, you can intimidate a number of targets up to your Strength Bonus +SL.Each will react to Intimidate based on their individual personalities and how successful you were in menacing them, but in all cases, they will back down or move out of the way and will not speak out against you, or they will alternatively accept combat is the only way forward and prepare their weapons.<br>In combat, you cause Fear (see page 190) in all Intimidated targets. You may also use your Intimidate Skill instead of Melee when defending against those afraid of you, causing the Intimidated parties to back away from the fight with your will and posture alone.Further, with your GM’s approval, you may use Intimidate to ‘attack’ such targets, issuing specific commands, such as ‘drop your weapons’ or ‘get out of here!’. However, if you fail any of these subsequent Intimidate Tests, you no longer Intimidate(or cause Fear) in affected opponents. With your GM’s permission you may try to Intimidate them again in a later Round, but this will incur a negative modifier, as they are less likely to fear you having seen through your bravado once already.", "S",
                new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Intuition",
                "The Intuition Skill allows you to get a feel for your surroundings, leading you to notice when something is wrong, and gives you a sense of when people may be hiding something from you. A successful use of the Intuition Skill gives you subtle or implicit intelligence relating to your environment, determined by your GM. This may be information such as whether someone believes what they are saying, what the general attitude is towards the local noble, or if the helpful local’s motives are as pure as they seem. If someone is actively trying to hide their intent, they may resist your Intuition with Cool or Entertain (Acting).<br>In combat, a successful Intuition Test may be used to give you +1 Advantage as you weigh the environment and your opponents. You may continue building Advantage in subsequent turns providing you are able to observe your targets and are not interrupted(such as being attacked); you may gain a maximum Advantage equal to your Intelligence Bonus in this manner."
                , "I", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Language",
                "The Language Skill grants you access to extra languages beyond your native tongue.All characters are automatically assumed to be able to speak ‘Reikspiel’ — the language of the Empire — and their native language(if your character has one different to Reikspiel), without ever having to Test.If your game is not set in the Empire, replace Reikspiel with the local language.<br>If you possess a Language Skill, you are generally able to make yourself understood in that language, or to understand simple concepts.You will be asked to Test your Language Skill when a particularly difficult concept must be conveyed, or an obscure dialect or vocabulary is employed.<br>Note: Language (Magick) is used to cast spells and may occasionally be Tested, with… unpleasant consequences if failed. Refer to Chapter 8: Magic, for more on this.",
                "Int", Languages, false, source));

            list.AddRange(CreateSkills(parent, "Leadership",
                "A measure of your ability to lead others and command their respect.While most often associated with martial situations, a resolute leader can quickly direct a fast response to a fire or other such calamity, and nobles use the Skill frequently to command their lessers.<br>A successful Leadership Test allows you to issue orders to a number of targets equal to your Fellowship Bonus + SL. If the targets are your natural subordinates — a noble commanding serfs, or a sergeant commanding his troops — commands are usually unopposed.If there is no natural hierarchy in place, or the order is particularly challenging — such as ordering your soldiers to charge a Hydra head on — the Test is Opposed by your targets’ Cool.<br>In combat, you may use Leadership to encourage your subordinates.A successful Leadership Test confers a bonus of + 10 to all Psychology Tests until the end of the next round(see page 190).<br>Further, Leadership can be used to transfer Advantage to allies able to hear you; following a successful Leadership Test, you may transfer an Advantage to one ally of your choice, plus a further + 1 Advantage per SL scored, which can again go to any allies of your choice within earshot."
                , "Fel", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Lore",
                "Having a Lore Skill means you’ve been formally taught, or have somehow otherwise learned, a branch of specialist knowledge. Possessing a Lore Skill means you are broadly knowledgeable in the specialisation and don’t need to make a Test in order for the GM to supply you with relevant facts.If you are seeking specific, less well - known information, you will be required to make a Lore Test, modified by how obscure the information is, with the SL indicating how much detail you recall.<br>In combat, successful Lore Tests may afford you +1 Advantage if appropriate(with your GM’s approval).For instance, Lore (Geology) may give you an edge if fighting in a rocky cavern, or Lore(Engineering) may help you if fighting a foe armed with a complex mechanical device. You may continue building Advantage in subsequent turns providing the circumstances are correct(as determined by the GM) and you are not interrupted; you may gain a maximum Advantage equal to your Intelligence Bonus in this manner."
                , "Int", Lores, false, source));

            // Melee (Basic) and Melee (Brawling) are built one by one so they can be flagged
            // basic, while the other six Melee specialisations are not.
            list.Add(new Skill(parent, "Melee", "The Melee Skill represents specific training with a single type of close combat weaponry.Each Melee Specialisation indicates training in using a specific class of weapon.If you don’t have the correct Specialisation for a weapon you wish to use, refer to Chapter 11: Consumers’ Guide for the correct weapon entry, and what penalties you will suffer.See Chapter 5: Rules for more detail about combat and using the Melee Skill."
                , "WS", new String[] { "Basic", "Brawling", "Cavalry", "Fencing", "Flail", "Parry", "Polearm", "Two-Handed" }, "Basic", true, source));
            list.Add(new Skill(parent, "Melee", "The Melee Skill represents specific training with a single type of close combat weaponry.Each Melee Specialisation indicates training in using a specific class of weapon.If you don’t have the correct Specialisation for a weapon you wish to use, refer to Chapter 11: Consumers’ Guide for the correct weapon entry, and what penalties you will suffer.See Chapter 5: Rules for more detail about combat and using the Melee Skill."
                , "WS", new String[] { "Basic", "Brawling", "Cavalry", "Fencing", "Flail", "Parry", "Polearm", "Two-Handed" }, "Brawling", true, source));

            // This call builds all eight Melee specialisations as non-basic, including the two
            // already added above.
            var m = CreateSkills(parent, "Melee", "The Melee Skill represents specific training with a single type of close combat weaponry.Each Melee Specialisation indicates training in using a specific class of weapon.If you don’t have the correct Specialisation for a weapon you wish to use, refer to Chapter 11: Consumers’ Guide for the correct weapon entry, and what penalties you will suffer.See Chapter 5: Rules for more detail about combat and using the Melee Skill."
                , "WS", new String[] { "Basic", "Brawling", "Cavalry", "Fencing", "Flail", "Parry", "Polearm", "Two-Handed" }, false, source);

            // Dropping Basic and Brawling leaves six entries, so the catalogue holds eight Melee
            // skills in all. Without this step the cache, where later entries overwrite earlier
            // ones, would map "melee"/"basic" to the non-basic copy, and the basic list would
            // include Melee Basic and Melee Brawling twice.
            m.RemoveAll((sk) => { return sk.Specialisation == "Basic" || sk.Specialisation == "Brawling"; });

            list.AddRange(m);

            list.AddRange(CreateSkills(parent, "Navigation", "Navigation (I) basic Navigation allows you to find your way in the wilderness using landmarks, stellar bodies or maps.Possessing the Navigation Skill means you know roughly where you are, and can find your way between well - known landmarks without a Test. A Test is only   required if you are disoriented or travelling far from the beaten path, with success showing you the correct direction, or allowing you to avoid mishap.<br>If you are navigating a long journey, your GM may ask for an extended Navigation Test, modified by conditions, visible landmarks, and access to reliable geographical information. The SL required to succeed depends on how far the destination is, with each Test representing between an hour and a day’s travel, depending on the nature of the journey."
                , "I", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Outdoor Survival", "The Outdoor Survival Skill is used to survive in the wild, including the ability to fish, hunt, forage, and build fires and shelters.Experienced travellers are skilled at reading the signs of incoming inclement weather and finding the spoor of various dangerous beasts.<br>When camping, make an Outdoor Survival Test, modified by the harshness of conditions — for instance, a Test is Challenging(+0) if it is raining, Hard(–20) in a storm. A successful Test indicates IV 126 you can provide yourself sustenance and shelter for the night. Each SL allows you to provide for one more character. If the Test is failed, you must make a Challenging(+0) Endurance Test or receive the Fatigued Condition.If you suffer an Astounding Failure, something untoward has happened, as determined by the GM; perhaps your camp is attacked in the night?<br>When fighting in the wilderness, you may make an Outdoor Survival Test to receive + 1 Advantage, in the same way as Intuition, to a maximum number of Advantage equal to your Intelligence Bonus, as you spy out treacherous and advantageous terrain that you can best use to your advantage."
                , "Int", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Perception", "Your ability to notice things with your senses — sight, smell, hearing, touch, and taste, and any other senses you may possess, such as magical or non - Human senses.Your GM may ask for a  Perception Test to detect something, like movement behind the  treeline, the presence of a trap, or someone following you, modified  by how easy it is to notice. Perception is also used to resist attempts  to hide things through Skills such as Sleight of Hand or Stealth.<br>Perception has multiple uses in combat, most commonly to notice important details beyond the immediately obvious about the surrounding environment and your opponents, as determined by the GM."
                , "I", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Perform", "You’ve learned a physically demanding art, perhaps as a way of making a living, maybe as a street entertainer or as part of a travelling carnival.A successful use of the Perform Skill allows you to entertain all patrons close enough to see and hear you; the SL indicate how well you have done.<br>In combat, certain physical Perform specialisations may give you an edge.With your GM’s permission, Perform(Acrobatics) may be used in lieu of Dodge.Other Perform Skills may be useful in distracting foes, perhaps gaining you an Advantage if you can come up with a creative way to do so.And some Perform skills can be directly used as a weapon if you have the correct trappings, such as Perform (Firebreathing)!", "Ag", Performs, false, source));

            list.AddRange(CreateSkills(parent, "Pick Lock", "You know the mechanisms of locks and how to open them without their proper keys.Picking a lock is often an Extended Test, with the number of SL required to open the lock dependent on the complexity of the lock."
                , "Dex", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Play", "Your ability to make music with an instrument, hopefully well enough to impress others.A successful Play Test lets you entertain those near enough to see and hear you; the SL indicates the quality of the piece played."
                , "Dex", Instruments, false, source));

            list.AddRange(CreateSkills(parent, "Pray",
                "Your ability to invoke, or otherwise commune with, a deity. For more information on using the Pray Skill to seek divine intervention, see Chapter 7: Religion & Belief.<br>In combat, if your GM deems it appropriate considering your circumstances and faith, you may use Pray to meditate and focus your mind.Each round you spend praying in combat — and making a successful Pray Test — gives you + 1 Advantage.You can gain additional Advantage this way, up to a maximum of your Fellowship Bonus.<br>Further, if your enemies understand your language and recognise (and fear) your deity, the GM may allow you to use Pray in lieu of the Intimidate Skill."
                , "Fel", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Ranged", "Whilst anyone can throw a rock simply using their Ballistic Skill, it takes training and practice to use weapons like bows and pistols. Each Ranged Specialisation is specific to a group of ranged weapons.If you don’t have the Ranged Specialisation for a weapon you wish to use, refer to Chapter 11: Consumers’ Guide to see what penalties you will suffer when using the weapon. See Chapter 5: Rules for full detail about ranged combat."
                , "BS", new string[] { "Blackpowder", "Bow", "Crossbow", "Engineering", "Entangling", "Explosives", "Sling", "Throwing" }, false, source));

            list.AddRange(CreateSkills(parent, "Research",
                "How adept you are at pulling useful and frequently obscure knowledge from libraries and other such storehouses of information.Research requires you have the Read / Write Talent (see page142).<br>Simply possessing the Research Skill indicates you can find straightforward information from a clearly indexed library without a Test given enough time.If you are seeking specific, IV less well - known information, or you are in a rush, you will be required to make an Extended Research Test, with the Difficulty modified by the library size, and the target SL depending upon the obscurity of the topic.<br>Research has no use in combat beyond perhaps finding you a useful manual on sword - fighting techniques."
                , "Int", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Ride", "How proficient you are at riding a particular group of animals; Ride(Horse), for example, will let you ride Horses, Mules, Donkeys, and similar.You’ll only need to make a Test when doing something out of the ordinary, such as racing, dressage, traversing dangerous terrain, or charging into combat.Otherwise, if you have at least one Advance in the Skill, you are presumed to be able to ride around without need of a Test.<br>If mounted on a steed, you move using the steed’s Movement statistic; if you wish to run, jump, or leap, you use your Ride Skill, not Athletics.An extended Ride Test may be needed if you are racing somewhere, the target SL depending on the length of the journey, the number of Tests indicating how long you take to arrive.A Ride Test may be modified by environmental conditions, and the temperament of your mount. For more information on mounts, see Chapter 12: Bestiary.<br>The Ride skill can be used extensively in combat. See Chapter 5: Rules, for more on mounted combat."
                , "Ag", new string[] { "Demigryph", "Great Wolf", "Griffon", "Horse", "Pegasus" }, false, source));

            list.AddRange(CreateSkills(parent, "Row",
                "Your prowess at pulling an oar and moving a boat through the water.The Row Skill is typically only used when racing, navigating rapids, desperately avoiding Bog Octopuses, or similar unusual or dangerous feats.Anyone with the Skill is automatically presumed to be able to scull about a pond, or over a gentle river, without a Test.Those without the skill may have to make a Test for anything but the most basic manoeuvres."
                , "S", new string[0], true, source));

            list.AddRange(CreateSkills(parent, "Sail", "Your ability to operate and manoeuvre a sailing vessel — including knotwork, steering, gauging the wind, and more. Assuming you have enough trained crew for your vessel, you only use the Sail Skill when you must push your vessel to perform, either by racing, navigating particularly dangerous shoals, struggling against bad weather, or similar difficulties.Simply sailing with a gentle wind, or guiding a ship downriver, doesn’t require a Test for those with Sail.The skill can also be used for sailing - related activities like tying knots, or tying others up in knots.<br>As sailing one ship is not so different to sailing another, having any Sail Speciality makes all other Sail Specialities Basic Skills for you."
                , "Ag", new string[] { "Barge", "Caravel", "Cog", "Frigate", "Wolfship" }, false, source));

            list.AddRange(CreateSkills(parent, "Secret Signs", "You’ve been taught how to use clandestine markings only intelligible to members of a select group.There are all manner of reasons why someone may want to leave a secret message: vagabonds might indicate which homeowners are likely to offer alms, thieves may want to indicate weaknesses, or likely marks, while scouts may want to warn one another about a dangerous monster’s lair nearby.<br>This Skill does not usually need to be Tested — you can decipher any appropriate signs you can see if you have this Skill. But if the signs have been disturbed, worn away, or if you are pressed for time, then a Test will likely be required.Most messages are very simple, no more than three words."
                , "Int", SecretSigns, false, source));

            list.AddRange(CreateSkills(parent, "Set Trap", "From a simple snare, or bear-trap, to more spectacular devices like Von Grizzel’s Thief - Render, players are unlikely to venture far in the Old World without encountering traps. The Set Trap Skill measures your ability to set and disarm traps of all varieties.Anyone with the skill is automatically assumed to be able to activate and disarm traps given enough time. A Test is normally only required if attempting to use the Skill swiftly or if otherwise under pressure, or if the trap is especially complex. A selection of simple traps can be found in Chapter 11: Consumers’ Guide.<br>Setting or disarming most traps requires an Average (+20%) Set Trap Test, but more complex devices may require an extended Test, needing several SL over multiple rounds to set."
                , "Dex", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Sleight of Hand", "Lets you pick pockets, palm objects, and perform minor tricks of prestidigitation, as well as cheating with games of chance. This Skill is typically Opposed by the Perception Skill of your target; success means you have palmed the object, picked the pocket, or swapped the cards, while a Marginal Success(+0 to +1) may suggest that your nefarious misdeeds have left your opponent suspicious.<br>You can also use Sleight of Hand to ‘help’ your Gamble Skill when playing appropriate games of chance.Before any round(or similar, depending upon the game at hand) you can attempt a Sleight of Hand Test(which will be opposed if others suspect). If successful, you may reverse your Gamble Test for the round if this will score a Success. If failed, your opponents may not be best pleased…<br>Sleight of Hand and combat rarely mix, though inventive players may be able to conjure an impressive distraction with GM approval, perhaps even gaining Advantage by making a Dagger seemingly appear from nowhere, surprising a superstitious foe."
                , "Dex", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Stealth",
                "Allows you to creep quietly and conceal yourself in shadows more readily than most.Stealth is generally Opposed by an opponent’s Perception Skill, and Tests will be modified by how dark or well concealed your route is, as well as how circumspectly you are dressed.An Impressive or Astounding Failure on a Stealth Test will likely draw the immediate attention of the enemies you were trying to avoid in the first place.<br>Stealth has many potential applications in combat, most usefully to hide oneself in preparation for an Ambush, or to creep around an opponent in order to attack from behind.See Chapter 5: Rules for the implications of this.Of course, you can also use the Skill to escape a conflict unseen…"
                , "Ag", new String[] { "Rural", "Underground", "Urban" }, true, source));

            list.AddRange(CreateSkills(parent, "Swim",
                "Your ability to swim in water without drowning. If you have the Swim Skill, you are automatically presumed to be able to swim freely without a Test.But if you find yourself in difficult currents, racing, or fleeing from an oversized shark sent by Stromfels, the God of Drowning, a Test will be required.This may be modified by the condition of the water, or how encumbered you are by clothes, armour, and other trappings.<br>Swim is only used in combat if you happen to be fighting in the water, where it replaces Skills like Athletics to govern Movement. If exact speeds are required, you swim at half your Movement rate, using the normal rules for moving found on page 164."
                , "S", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Track",
                "Your ability to follow subtle trails left by others. Track is used to follow difficult trails across the wilderness.This is not a skill for following a set of footprints in the snow — a simple Perception test covers that — Track involves deeper knowledge and awareness used to recognise the subtle signs of a quarry’s passage.You can also attempt to hide your trail, in which case use your Track skill to oppose your pursuer’s Track Test.<br>Often an Extended Track Test is required to follow a trail, with the Difficulty modified by how fresh the tracks are, and how suitable the ground is: damp earth betrays passage better than stony ground.The GM may also use the Pursuit rules to determine if you manage to track down a fleeing quarry(see page 166)."
                , "I", new string[0], false, source));

            list.AddRange(CreateSkills(parent, "Trade", "Most folk of the Reikland follow a trade; even adventurers often have a more reliable, or respectable career to fall back on, between bouts of hair - raising, bowel - loosening excitement.<br>The Trade Skill represents your ability to create something or provide a service, as well as your knowledge of the relevant lore surrounding your trade.<br>associated with your trade, assuming you have the correct resources and tools.You need only Test your Trade Skill if you are seeking to create something quickly, conditions are adverse, or you are seeking to invent or create a high - quality item.<br>Often Trade Tests of this type are extended Test, with the SL and time required depending upon the scope or scale of what is being produced; a quick meal with Trade(Cook) to impress a local lord will take far less time than constructing a warship with Trade (Shipwright).<br>You may also make a Trade Test as a Lore Skill, to determine information relevant to the trade in question.In such circumstances, the GM may prefer to use Int over Dex as the base Characteristic, though often this is ignored to keep play simple.<br>While most Trade Skills have little function in combat, there are as many Trade Skills as there are trades, and some may be of use depending upon the circumstances.For example, a successful Trade(Apothecary) Test may be useful if fighting in an Apothecary’s shop as you identify some astringent chemicals to hurl at your foes.<br>The Trade Skill is also used for enacting a Crafting Endeavour (see page 197)."
                , "Dex", Trades, false, source));

            // Every catalogue entry is a separate object; callers that need a skill bound to a
            // character should prefer Lookup, which copies from the cache instead of rebuilding
            // the whole catalogue.
            return list;
        }
        /// <summary>
        /// Only use this for the starting Basic Skills for the characterbuilder
        /// </summary>
        /// <returns></returns>
        public static List<Skill> GetAllBasicSkillsLocal(Character parent)
        {
            // Builds the full catalogue for this parent and then discards everything that is not
            // basic.
            var list = GetAllSkillsLocal(parent);
            // `!a.Basic` works on the Property<bool> itself, so Property<bool> must convert to
            // bool for this to compile; the filter reads the flag set in the constructor.
            list.RemoveAll((a) => { return !a.Basic; });

            // The result is a new list holding the same skill objects that survived the filter.
            return new List<Skill>(list);
        }

        /// <summary>
        /// Backing store for the cache; it stays null until SkillDictonary is first read and is
        /// shared by every Lookup call in the process.
        /// </summary>
        [JsonIgnore]
        static Dictionary<string, Dictionary<string, Skill>> _SkillDictonary;
        [JsonIgnore]
        private static Dictionary<string, Dictionary<string, Skill>> SkillDictonary
        {
            get
            {
                // The cache is filled once; nothing shown here resets the field, so later
                // catalogue changes need a restart to be seen.
                if( _SkillDictonary == null)
                {
                    _SkillDictonary = new Dictionary<string, Dictionary<string, Skill>>();
                    // Templates are built with a null parent, so they never touch a character and
                    // their SourceName setter never writes to FirebaseHandler.
                    foreach(var i in GetAllSkillsLocal(null))
                    {
                        // Names are lower-cased and trimmed so that "Melee", "melee" and " MELEE "
                        // all reach the same inner dictionary.
                        if(_SkillDictonary.TryGetValue(i.Name.ToLower().Trim(), out var t))
                        {
                            // A second entry with the same name and specialisation replaces the
                            // first, so the last one added by GetAllSkillsLocal wins.
                            t[i.Specialisation.ToLower().Trim()] = i;

                        }
                        else
                        {
                            // The first skill of a name starts its inner dictionary; for Athletics
                            // that is the single key "", for Melee the first key is "basic".
                            _SkillDictonary[i.Name.ToLower().Trim()] = new Dictionary<string, Skill> { { i.Specialisation.ToLower().Trim(),i} };
                        }
                    }
                }
                // Callers get the live cached dictionaries, so entries must be copied before
                // anything is changed; both Lookup paths do that through DeepCopy.
                return _SkillDictonary;
            }
        }
        
        /// <summary>
        /// Returns the array of skills fufilling the lookup criteria.
        /// </summary>
        /// <param name="NamesAndSpecialisation">
        /// array of lookup strings with format "Skill Name (Specialisation)" where Specialisation can be on 
        /// form ether (A, B ,C), (A or B or C), (A) or (any)
        /// </param>
        /// <returns></returns>
        public static Skill[] Lookup(Character parent, IEnumerable<string> NamesAndSpecialisation, string source = "")
        {
            // Results are concatenated in input order, and one string can add several skills, as
            // "Lore (Law or Theology)" adds two. An unknown name or specialisation in any string
            // throws, and nothing is returned.
            var list = new List<Skill>();
            foreach (var i in NamesAndSpecialisation)
            {
                list.AddRange(Lookup(parent, i, source));
            }

            return list.ToArray();
        }
        /// <summary>
        /// Separates alternatives inside the brackets: ", " or " or " with the spaces included.
        /// "basic, fencing" and "basic or fencing" both split into "basic" and "fencing".
        /// </summary>
        private static Regex SpecialisationSeparator = new Regex(", | or ");
        /// <summary>
        /// Finds copies of the provided skills in the skilllist
        /// </summary>
        /// <param name="NameSpecialisation">  on the form ether (A, B ,C), (A or B or C), (A) or (any)  </param>
        /// <returns></returns>
        public static List<Skill> Lookup(Character parent, string nameSpecialisation, string source = "")
        {
            // Only the text before the first '(' is the name and only the text after it is the
            // specialisation. For "Trade (Cook)" this gives "Trade " and "Cook)".
            var s = nameSpecialisation.Trim().Split('(');
            var name = s[0].Trim().ToLower();
            // The last character of the bracket part is cut off as the closing bracket, so "Cook)"
            // becomes "cook". With no bracket the specialisation is empty, and "Name (" with
            // nothing after it makes Substring throw ArgumentOutOfRangeException.
            var spe = s.Length > 1 ? s[1].Trim().Substring(0,s[1].Trim().Length - 1).ToLower() : "";

            // "any" returns a copy of every specialisation stored under the name; for an
            // unspecialised skill that is its single "" entry. An unknown name throws
            // KeyNotFoundException from the indexer.
            if (spe == "any")
            {
                var mylist = SkillDictonary[name].Values.ToList().Select((a)=>DeepCopy(a)).ToList();
                // SourceName is set while the copy still has no Parent, so the setter sends
                // nothing to FirebaseHandler. Swapping the two calls would issue a Firebase update
                // for every looked-up skill.
                mylist.ForEach((a) => { a.SourceName = source; a.AddParent(parent); }); return mylist;

            }
            // An empty specialisation splits into a single empty string, which is exactly the key
            // unspecialised skills are stored under. For example, "Athletics" resolves to
            // athletics/"".
            var spes = SpecialisationSeparator.Split(spe);
            var list = new List<Skill>();
            foreach(var sp in spes)
            {
                // The dictionary indexer throws KeyNotFoundException for a name or specialisation
                // that is not in the catalogue; there is no partial result.
                var t = SkillDictonary[name][sp.Trim()];
                // Copying keeps the shared template untouched when the caller later advances or
                // re-parents the skill.
                t = DeepCopy(t);
                t.SourceName = source;
                // Parent and the Property parents are set last, after the source stamp, for the
                // same reason as in the "any" branch.
                t.AddParent(parent);

                list.Add(t);
            }
            return list;
        }



        /// <summary>
        /// Each entry becomes one Trade skill through CreateSkills, so this list yields 24 Trade
        /// skills; none of them is basic.
        /// </summary>
        [JsonIgnore]
        public static readonly string[] Trades = new string[] { "Apothecary", "Calligrapher", "Chandler", "Carpenter", "Cook", "Embalmer", "Smith", "Tanner", "Engineering", "Brewer", "Herbalist", "Vinter", "Barber", "Printing", "Art Supplies", "Gunsmith", "Poisons", "Explosives", "Charms", "Tinker", "Boatbuilding", "Engraver", "Farrier", "Cartographer" };
        [JsonIgnore]
        public static readonly string[] Lores = new string[] { "Geology", "Engineering", "Herbs", "Law", "Theology", "Warfare", "Chaos", "Dragons", "Giants", "Trolls", "Anatomy", "Heraldry", "Etiquette", "Magic", "Dark Magic", "Daemonology", "Local", "Politics", "Empire", "History", "Medicine", "Art", "Genealogy", "Riverways", "Taxes", "Folklore", "Wrecks", "Witches", "Torture", "Geography", "Sigmar", "Routes", "Prophecy", "Astrology", "Beasts", "Spirits", "Poison", "Science", "Plants", "Chemistry", "Apothecary", "Reikland", "Metallurgy", "Noble", "Dwarfs", "Oceans", "Manann", "Tzeentch", "Khorne", "Nurgle", "Slaanesh" };
        [JsonIgnore]
        public static readonly string[] Arts = new string[] { "Writing", "Calligraphy", "Icons", "Cartography", "Engraving", "Mosaics", "Painting", "Sculpture", "Tattoo", "Weaving" };
        [JsonIgnore]
        public static readonly string[] Entertainment = new string[] { "Acting", "Comedy", "Singing", "Storytelling", "Speeches", "Taunt", "Prophecy", "Fortune Telling", "Lecture", "Rhetoric" };
        [JsonIgnore]
        public static readonly string[] SecretSigns = new string[] { "Guilder", "Vagabond", "Hunter", "Miner", "Smuggler", "Thief", "Knightly Order", "Grey Order", "Ranger", "Scout" };
        /// <summary>
        /// "Thief" also appears in SecretSigns, but the two live under different skill names and so
        /// under different outer keys in the cache.
        /// </summary>
        [JsonIgnore]
        public static readonly string[] Languages = new string[] { "Wastelander", "Thief", "Tilean", "Queekish", "Norse", "Mootish", "Magick", "Khazalid", "Grumbarth", "Gospodarinyi", "Estalian", "Eltharin", "Classical", "Battle", "Albion", "Guilder", "Bretonnian" };
        [JsonIgnore]
        public static readonly string[] Performs = new string[] { "Acrobatics", "Clowning", "Dancing", "Firebreathing", "Juggling", "Miming", "Rope Walking", "Fight" };
        [JsonIgnore]
        public static readonly string[] Instruments = new string[] { "Bagpipe", "Lute", "Harpsichord", "Horn", "Violin", "Drum", "Fife" };



        /// <summary>
        /// Copies by serialising to JSON and reading it back through the parameterless constructor.
        /// Only what Newtonsoft.Json serialises survives: the public properties and fields and the
        /// private _SourceName. Parent and every JsonIgnore member come back empty, which is why
        /// Lookup calls AddParent on every copy.
        /// </summary>
        static internal Skill DeepCopy(Skill s)
        {

            return JsonConvert.DeserializeObject<Skill> (JsonConvert.SerializeObject(s));
        }
        /// <summary>
        /// Each entry is (threshold, cost). CostToAdvance uses the first entry whose threshold is
        /// strictly above the current advancements. For example, 0 to 4 advancements cost 10, 7
        /// costs 15, 22 costs 40, and 70 or more cost 440.
        /// </summary>
        [JsonIgnore]
        private static readonly (int, int)[] CostArray = new (int, int)[]
        {
            (int.MinValue,-1),
            (5,10),
            (10,15),
            (15,20),
            (20,30),
            (25,40),
            (30,60),
            (35,80),
            (40,110),
            (45,140),
            (50,180),
            (55,220),
            (60,270),
            (65,320),
            (70,380),
            (int.MaxValue,440),
        };


        /// <summary>
        /// True when the career's MainSkillName equals ToString(), for example "Melee(Basic)"; a
        /// missing parent or career gives false instead of throwing.
        /// </summary>
        [JsonIgnore] 
        public bool IsCareerMainSkill { get { if (Parent == null) return false;  if (Parent.Career == null) return false; return Parent.Career.MainSkillName == this.ToString();} }
        /// <summary>
        /// (characteristic + advancements + TotalModifier) is scaled by (1 + PercentageModifier /
        /// 100) and truncated toward zero. For example, 30 + 5 + 0 with 10 percent gives 35 × 1.1 =
        /// 38.5, returned as 38. Without a parent the value is 0.
        /// </summary>
        [JsonIgnore]
        public int CurrentValue { get { if (Parent == null) return 0;return (int)((Parent.GetCharacteristic(CharacteristicShortName).CurrentValue + ((int)Advancements) + TotalModifier.Value) * (1 + ((double)PercentageModifier / 100.0f))); } }
        /// <summary>
        /// Scans CostArray for the first threshold above the current advancements and adds
        /// XpCostModifier. For example, 12 advancements skip MinValue, 5 and 10, stop at 15 and
        /// cost 20. The MinValue row never matches, and the exception is reached only when
        /// advancements equal int.MaxValue.
        /// </summary>
        [JsonIgnore]
        public int CostToAdvance { get { var adv = (int)Advancements; for (int i = 0; i < CostArray.Length; i++) if (adv < CostArray[i].Item1) return CostArray[i].Item2 + XpCostModifier; throw new Exception("This should be impossible"); } }
        /// <summary>
        /// Needs a parent with a career, enough current XP for the next step, and the career
        /// reporting the name and specialisation as available; any missing link gives false.
        /// </summary>
        [JsonIgnore]
        public bool CanAdvance { get { if (Parent == null) return false;  if (Parent.Career == null) return false; return Parent.XpCurrent >= CostToAdvance && Parent.Career.SkillIsAvailable(Name, Specialisation); } }
        /// <summary>
        /// Reads Parent without a null check, so it needs the skill to be bound to a character;
        /// with a null Parent it throws NullReferenceException.
        /// </summary>
        [JsonIgnore]
        public int CharacteriticValue { get { return Parent.GetCharacteristic(CharacteristicShortName).CurrentValue; } }

        /// <summary>
        /// Checked purchase: does nothing when CanAdvance is false, otherwise pays and then
        /// advances.
        /// </summary>
        public void Advance()
        {
            if (!CanAdvance)
                return;
            // The price is read before ForceAdvance raises Advancements, so the character pays for
            // the step being bought, not the next one.
            Parent.SpendXP(CostToAdvance);
            ForceAdvance();
        }
        /// <summary>
        /// Unchecked advancement that spends no XP and ignores career availability; it still needs
        /// Parent because it reads Parent.Career and Parent.Id.
        /// </summary>
        public void ForceAdvance()
        {
            // When the skill came from the character's current career, the career is told through
            // PickSkill with the "Name(Specialisation)" text.
            if (Parent.Career != null && SourceName == Parent.Career.MainName)
                Parent.Career.PickSkill(this.ToString());
            // The stored count changes before the update is sent, so
            // FirebaseHandler.UpdateSkillField receives the new value.
            Advancements.Value++;
            FirebaseHandler.UpdateSkillField(Parent.Id, this,
                        "{\"Advancements\":<FirebaseReplace>}"
                        , Advancements);
        }
        /// <summary>
        /// False when the character already owns this name and specialisation, even with enough XP.
        /// The XP test inside CanAdvance uses this copy's own Advancements, which is 0 for a fresh
        /// Lookup copy.
        /// </summary>
        [JsonIgnore]
        /// <summary> Can the skil be added to the parent character, also checks <see cref="IAdvanceable.CanAdvance"/></summary>
        public bool CanAddToCharacter { get { if (Parent == null) return false; return CanAdvance && !Parent.HasSkill(this.Name, this.Specialisation); } }
        /// <summary>
        /// Same table price as CostToAdvance; a fresh copy with 0 advancements and no
        /// XpCostModifier costs 10.
        /// </summary>
        [JsonIgnore]
        public int CostToAddToCharacter { get { return CostToAdvance; } }
        /// <summary> Add skill to character if <see cref="CanAddToCharacter"/> </summary>
        public void AddToCharacter()
        {
            // The check rejects skills the character already has, so the paid path only ever
            // reaches the add branch below.
            if (!CanAddToCharacter)
                return;
            // XP is spent before the skill is added; the price comes from this copy's advancements
            // before ForceAddToCharacter raises them.
            Parent.SpendXP(CostToAddToCharacter);
            ForceAddToCharacter();
        }
        /// <summary> Add skill to character, forcefuly</summary>
        public void ForceAddToCharacter()
        {
            if (Parent.HasSkill(this.Name, this.Specialisation))
            {
                // When the skill is already owned, the existing instance is advanced and this
                // object is not added. Only direct calls reach this branch, and they pay nothing
                // for the extra advance.
                Parent.GetSkill(this.Name, this.Specialisation).ForceAdvance();
                return;
            }
            // As in ForceAdvance, a skill sourced from the current career is recorded as picked.
            if (Parent.Career != null && SourceName == Parent.Career.MainName)
                Parent.Career.PickSkill(this.ToString());
            // A newly added skill enters the list with one advancement rather than zero.
            Advancements.Value++;
            // The skill joins the local list before FirebaseHandler.AddSkill is called, and the
            // object passed already carries the raised advancement count.
            Parent.Skills.Add(this);
            FirebaseHandler.AddSkill(Parent.Id, this);
        }
    }
}
