/*
 * Holds the built-in careers that the species career tables name. GetAllCareerLocal lazily yields
 * eight careers, one per Class, each built by Create from four level rows. Every row carries a
 * name, a Status made by the Brass, Silver or Gold shorthands, the characteristics, skills and
 * talents that level adds, and trapping names. In every career the first level adds three
 * characteristics and eight skills, and each later level adds one characteristic. Skills then drop
 * to six, four and two, with four talents at each level, and the second level's name is always the
 * career's MainName.
 */
namespace WFRP_Backend
{
    public partial class Career
    {
        /// <summary>
        /// Builds a career from its four levels: name, status, the characteristics, skill groups
        /// and talents each level adds, and the catalogue trappings it gives.
        /// </summary>
        private static Career Create(Character? parent, string mainName, Class @class, params (string Name, Status Status, string[] Characteristics, string[] Skills, string[] Talents, string[] Trappings)[] levels)
        {
            // The level tuples are split into six parallel arrays, so one index describes one
            // level across all of them; for Scholar, index 2 gives LevelNames "Fellow",
            // LevelStatus Silver 5, LevelCharacteristics { "I" }, four skills, four talents and {
            // "Backpack" }. Nothing here checks the number of levels; every call below passes
            // four.
            var career = new Career()
            {
                MainName = mainName,
                Class = @class,
                LevelNames = levels.Select(x => x.Name).ToArray(),
                LevelStatus = levels.Select(x => x.Status).ToArray(),
                LevelCharacteristics = levels.Select(x => x.Characteristics).ToArray(),
                LevelSkills = levels.Select(x => x.Skills).ToArray(),
                LevelTalents = levels.Select(x => x.Talents).ToArray(),
                LevelTrappings = levels.Select(x => x.Trappings).ToArray(),
            };
            // parent can be null, since GetAllCareerLocal passes on whatever it is given;
            // AddParent runs once all level arrays are in place.
            career.AddParent(parent);
            return career;
        }
        /// <summary>
        /// Shorthands that let each level row read Brass(3) instead of new
        /// Status(Status.Standing.Brass, 3), with the int passed as the tier.
        /// </summary>
        private static Status Brass(int tier) { return new Status(Status.Standing.Brass, tier); }
        private static Status Silver(int tier) { return new Status(Status.Standing.Silver, tier); }
        private static Status Gold(int tier) { return new Status(Status.Standing.Gold, tier); }

        /// <summary>
        /// The career catalogue, one or more careers of every class.
        /// </summary>
        public static IEnumerable<Career> GetAllCareerLocal(Character? parent)
        {
            // Because this is an iterator, each career is built only when enumeration reaches it,
            // and every new enumeration builds fresh Career objects attached to parent. Academics.
            // The species tables reach it on rolls up to 10 for Human, Dwarf and Halfling, up to
            // 25 for High Elf and 41 to 50 for Wood Elf; with Noble, Hunter and Soldier it is one
            // of four careers that all five tables list.
            yield return Create(parent, "Scholar", Class.Academics,
                ("Student", Brass(3), new[] { "T", "Int", "WP" },
                    new[] { "Consume Alcohol", "Entertain (Storytelling)", "Gamble", "Gossip", "Haggle", "Language (Classical)", "Lore (History or Law)", "Research" },
                    new[] { "Carouser", "Read/Write", "Savant (History)", "Super Numerate" }, new[] { "Scroll Case" }),
                ("Scholar", Silver(2), new[] { "Dex" },
                    new[] { "Art (Writing)", "Intuition", "Language (Guilder or Tilean)", "Lore (Science)", "Perception", "Trade (Printing)" },
                    new[] { "Linguistics", "Sharp", "Sixth Sense", "Tower of Memories" }, new[] { "Knife" }),
                ("Fellow", Silver(5), new[] { "I" },
                    new[] { "Entertain (Lecture)", "Intimidate", "Language (Magick)", "Lore (Politics)" },
                    new[] { "Public Speaker", "Savant (Law)", "Speedreader", "Etiquette (Scholars)" }, new[] { "Backpack" }),
                ("Professor", Gold(1), new[] { "Fel" },
                    new[] { "Entertain (Speeches)", "Leadership" },
                    new[] { "Magnum Opus", "Savant (Science)", "Schemer", "Commanding Presence" }, new[] { "Smallsword" }));

            // Burghers. Human rolls 11 to 25, Dwarf 11 to 30 and Halfling 11 to 25 land here, and
            // neither elf table lists it. Its first and second levels each give two trappings.
            yield return Create(parent, "Watchman", Class.Burghers,
                ("Watch Recruit", Brass(3), new[] { "WS", "S", "Fel" },
                    new[] { "Athletics", "Climb", "Consume Alcohol", "Dodge", "Endurance", "Gamble", "Melee (Basic)", "Perception" },
                    new[] { "Drilled", "Hardy", "Strike to Stun", "Tenacious" }, new[] { "Club", "Leather Jack" }),
                ("Watchman", Silver(1), new[] { "I" },
                    new[] { "Charm", "Cool", "Gossip", "Intimidate", "Intuition", "Lore (Local)" },
                    new[] { "Break and Enter", "Etiquette (Soldiers)", "Fearless (Criminals)", "Night Vision" }, new[] { "Sword", "Leather Skullcap" }),
                ("Watch Sergeant", Silver(3), new[] { "WP" },
                    new[] { "Entertain (Storytelling)", "Haggle", "Leadership", "Lore (Law)" },
                    new[] { "Disarm", "Kingpin", "Nose for Trouble", "Public Speaker" }, new[] { "Mail Shirt" }),
                ("Watch Captain", Gold(1), new[] { "Int" },
                    new[] { "Lore (Politics)", "Ride (Horse)" },
                    new[] { "Robust", "Schemer", "Stout-hearted", "Commanding Presence" }, new[] { "Open Helm" }));

            // Courtiers, and the only career whose four levels are all Gold standing, from Gold 1
            // to Gold 7. Its rows are narrow on the Human (26 to 30), Dwarf (31 to 35) and
            // Halfling (26 to 28) tables but wider for High Elf (26 to 50); Wood Elf gets 66 to
            // 70.
            yield return Create(parent, "Noble", Class.Courtiers,
                ("Scion", Gold(1), new[] { "WS", "I", "Dex" },
                    new[] { "Bribery", "Consume Alcohol", "Gamble", "Intimidate", "Leadership", "Lore (Heraldry)", "Melee (Fencing)", "Play (Lute or Harpsichord)" },
                    new[] { "Etiquette (Nobles)", "Luck", "Noble Blood", "Read/Write" }, new[] { "Foil" }),
                ("Noble", Gold(3), new[] { "Fel" },
                    new[] { "Charm", "Gossip", "Language (Classical)", "Ride (Horse)", "Lore (Noble)", "Melee (Parry)" },
                    new[] { "Attractive", "Coolheaded", "Savvy", "Suave" }, new[] { "Rapier", "Main Gauche" }),
                ("Magnate", Gold(5), new[] { "Int" },
                    new[] { "Language (Bretonnian)", "Lore (Local)", "Lore (Politics)", "Perception" },
                    new[] { "Commanding Presence", "Public Speaker", "Schemer", "Dealmaker" }, new[] { "Mail Shirt" }),
                ("Noble Lord", Gold(7), new[] { "WP" },
                    new[] { "Lore (Empire)", "Intuition" },
                    new[] { "Iron Will", "Warleader", "Inspiring", "Numismatics" }, new[] { "Plate Breastplate" }));

            // Peasants. The Wood Elf table lists Hunter ahead of Scholar, so Wood Elf rolls up to
            // 40 land here; Human takes 31 to 45, Dwarf 36 to 45, Halfling 29 to 40 and High Elf
            // 71 to 80.
            yield return Create(parent, "Hunter", Class.Peasants,
                ("Trapper", Brass(2), new[] { "S", "T", "Dex" },
                    new[] { "Charm Animal", "Climb", "Endurance", "Lore (Beasts)", "Outdoor Survival", "Perception", "Ranged (Sling)", "Set Trap" },
                    new[] { "Hardy", "Rover", "Strider (Woodlands)", "Trapper" }, new[] { "Knife", "Sack" }),
                ("Hunter", Brass(4), new[] { "BS" },
                    new[] { "Secret Signs (Hunter)", "Stealth (Rural)", "Swim", "Track", "Ranged (Bow)", "Melee (Basic)" },
                    new[] { "Accurate Shot", "Fast Shot", "Hunter's Eye", "Marksman" }, new[] { "Axe", "Leather Jerkin" }),
                ("Tracker", Silver(1), new[] { "I" },
                    new[] { "Navigation", "Intuition", "Animal Care", "Cool" },
                    new[] { "Acute Sense (Smell)", "Deadeye Shot", "Orientation", "Sixth Sense" }, new[] { "Leather Leggings" }),
                ("Huntsmaster", Silver(3), new[] { "WP" },
                    new[] { "Animal Training (Dog)", "Leadership" },
                    new[] { "Animal Affinity", "Sharpshooter", "Crack the Whip", "Strong Legs" }, new[] { "Large Sack" }));

            // Rangers. Only the Human and Dwarf tables list it, both at 46 to 55, so Halflings and
            // elves never roll it; its first level starts at Brass 5 and the second moves to
            // Silver 2.
            yield return Create(parent, "Road Warden", Class.Rangers,
                ("Toll Keeper", Brass(5), new[] { "BS", "T", "I" },
                    new[] { "Bribery", "Consume Alcohol", "Gamble", "Gossip", "Haggle", "Melee (Basic)", "Perception", "Ranged (Crossbow)" },
                    new[] { "Coolheaded", "Embezzle", "Marksman", "Numismatics" }, new[] { "Leather Jack" }),
                ("Road Warden", Silver(2), new[] { "WS" },
                    new[] { "Athletics", "Charm", "Endurance", "Intimidate", "Ride (Horse)", "Outdoor Survival" },
                    new[] { "Crack the Whip", "Fast Shot", "Roughrider", "Seasoned Traveller" }, new[] { "Sword", "Mail Shirt" }),
                ("Road Sergeant", Silver(4), new[] { "WP" },
                    new[] { "Animal Care", "Cool", "Leadership", "Navigation" },
                    new[] { "Commanding Presence", "Etiquette (Soldiers)", "Nose for Trouble", "Orientation" }, new[] { "Open Helm" }),
                ("Road Captain", Gold(1), new[] { "Fel" },
                    new[] { "Lore (Empire)", "Lore (Law)" },
                    new[] { "Combat Aware", "Public Speaker", "Inspiring", "Robust" }, new[] { "Saddlebags" }));

            // Riverfolk, the only career whose four levels are all Silver, from Silver 1 to Silver
            // 5. Human 56 to 70, Dwarf 56 to 60, Halfling 41 to 55 and High Elf 51 to 70 land
            // here; the Wood Elf table does not list it.
            yield return Create(parent, "Boatman", Class.Riverfolk,
                ("Boat-hand", Silver(1), new[] { "S", "T", "Ag" },
                    new[] { "Consume Alcohol", "Dodge", "Endurance", "Gossip", "Melee (Basic)", "Row", "Sail (Barge)", "Swim" },
                    new[] { "Dirty Fighting", "Fisherman", "Strong Back", "Strong Swimmer" }, new[] { "Boat Hook", "Leather Jack" }),
                ("Boatman", Silver(2), new[] { "Dex" },
                    new[] { "Athletics", "Entertain (Storytelling)", "Language (Wastelander)", "Lore (Riverways)", "Perception", "Trade (Boatbuilding)" },
                    new[] { "Etiquette (Guilders)", "Seasoned Traveller", "Very Strong", "Waterman" }, new[] { "Knuckledusters" }),
                ("Bargeswain", Silver(3), new[] { "I" },
                    new[] { "Cool", "Leadership", "Intuition", "Charm" },
                    new[] { "Menacing", "Orientation", "Pilot", "Public Speaker" }, new[] { "Jug" }),
                ("Barge Master", Silver(5), new[] { "Int" },
                    new[] { "Haggle", "Lore (Local)" },
                    new[] { "Dealmaker", "Embezzle", "Sharp", "Savvy" }, new[] { "Barrel" }));

            // Rogues. It starts lowest of the catalogue at Brass 1 and stays Brass for three
            // levels before the fourth reaches Silver 3. Human 71 to 85, Dwarf 61 to 70, Halfling
            // 56 to 80 and Wood Elf 51 to 65 land here; the High Elf table does not list it.
            yield return Create(parent, "Thief", Class.Rogues,
                ("Prowler", Brass(1), new[] { "I", "Ag", "WP" },
                    new[] { "Athletics", "Climb", "Cool", "Dodge", "Endurance", "Intuition", "Perception", "Stealth (Urban)" },
                    new[] { "Alley Cat", "Flee!", "Strike to Stun", "Sixth Sense" }, new[] { "Sack", "Knife" }),
                ("Thief", Brass(3), new[] { "Dex" },
                    new[] { "Evaluate", "Gossip", "Pick Lock", "Secret Signs (Thief)", "Sleight of Hand", "Melee (Brawling)" },
                    new[] { "Break and Enter", "Etiquette (Criminals)", "Fast Hands", "Night Vision" }, new[] { "Sap" }),
                ("Master Thief", Brass(5), new[] { "WS" },
                    new[] { "Gamble", "Intimidate", "Set Trap", "Language (Thief)" },
                    new[] { "Nimble Fingered", "Shadow", "Trapper", "Sharp" }, new[] { "Garrote" }),
                ("Cat Burglar", Silver(3), new[] { "Fel" },
                    new[] { "Lore (Local)", "Perform (Acrobatics)" },
                    new[] { "Scale Sheer Surface", "Step Aside", "Lightning Reflexes", "Ambidextrous" }, new[] { "Leather Leggings" }));

            // Warriors, and the last row of every species table, so every roll above the previous
            // row up to 100 lands here: Human 86 to 100, Dwarf 71 to 100, Halfling 81 to 100, High
            // Elf 81 to 100, Wood Elf 71 to 100. Its second level gives three trappings, the most
            // of any level in the catalogue.
            yield return Create(parent, "Soldier", Class.Warriors,
                ("Recruit", Silver(1), new[] { "WS", "T", "WP" },
                    new[] { "Athletics", "Climb", "Cool", "Dodge", "Endurance", "Language (Battle)", "Melee (Basic)", "Play (Drum or Fife)" },
                    new[] { "Diceman", "Marksman", "Strong Back", "Warrior Born" }, new[] { "Dagger", "Leather Breastplate" }),
                ("Soldier", Silver(3), new[] { "BS" },
                    new[] { "Consume Alcohol", "Gamble", "Gossip", "Melee (Polearm or Two-Handed)", "Ranged (Bow or Crossbow)", "Outdoor Survival" },
                    new[] { "Drilled", "Heavy Hitter", "Rapid Reload", "Shieldsman" }, new[] { "Mail Shirt", "Open Helm", "Spear" }),
                ("Sergeant", Silver(5), new[] { "I" },
                    new[] { "Heal", "Intuition", "Leadership", "Perception" },
                    new[] { "Combat Aware", "Enclosed Fighter", "Unshakable", "Fearless (Animals)" }, new[] { "Halberd" }),
                ("Officer", Gold(1), new[] { "Fel" },
                    new[] { "Lore (Warfare)", "Navigation" },
                    new[] { "Inspiring", "Public Speaker", "Seasoned Traveller", "Stout-hearted" }, new[] { "Sword" }));
        }
    }
}
