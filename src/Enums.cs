/*
 * Declares the game's fixed value sets. The Flags enums use one bit per member so values can be
 * combined, and WeaponExtension turns weapon types and ranges into display text.
 */
namespace WFRP_Backend
{
    public enum Gods {Sigmar, Shallya, Morr, Rhya, Myrmidia, Ulric, Ranald, Verena, Manann, Taal};
    public enum SpellLore {Petty, Hysh, Chamon, Ghyran, Azyr, Ulgu, Shyish, Aqshy, Ghur, Hedgecraft, Witchery, Nurgle, Slaanesh, Tzeentch, Dhar};
    public enum Class { Academics, Burghers, Courtiers, Peasants, Rangers, Riverfolk, Rogues, Warriors };
    public enum WeaponRange { Personal, VeryShort, Short, Average, Long, VeryLong, Massive, Custom };
    [System.Flags]
    public enum WeaponType {
        None=0,

        Basic=1,
        Cavalry=2,
        Fencing=4,
        Brawling=8,
        Flail=16,
        Parry=32,
        Polearm=64,
        TwoHanded=128,

        Blackpowder=256,
        Bow=512,
        Crossbow=1024,
        Engineering=2048,
        Entangling=4096,
        Explosives=8192,
        Sling=16384,
        Throwing=32768,

        /// <summary>
        /// WeaponComponent.Equipable checks WS and BS by name, and either one alone makes a weapon
        /// equipable.
        /// </summary>
        WS=65536,
        BS=131072,
    };

    [System.Flags]
    public enum EquipLocations {
        None = 0,
        Hand = 1, 
        TwoHands = 2, 
        Head = 4, 
        Body = 8, 
        LeftArm = 16,
        RightArm = 32,
        LeftLeg = 64, 
        RightLeg = 128,
        Clothing = 256,

        /// <summary>
        /// Arms combines LeftArm and RightArm (16 + 32); Legs likewise combines LeftLeg and
        /// RightLeg (64 + 128).
        /// </summary>
        Arms = 48,
        Legs = 192
    };
    [System.Flags]
    public enum TrappingTypes
    {
        None = 0,
        Miscellaneous = 1,
        MeleeWeapons = 2,
        RangedWeapons = 4,
        Armor = 8,
        Containers = 16,
        ClothingAndAccessories = 32,
        Food = 64,
        Tools = 128,
        Books = 256,
        Consumeables = 512,
        /// <summary>
        /// All is the ten bits above together: 1 + 2 + ... + 512 = 1023.
        /// </summary>
        All = 1023
    };
    public enum Rarity { Common, Scarce, Rare, Exotic };
    public static class WeaponExtension
    {
        public static string GetName(this WeaponType value)
        {
            // For combined flags, ToString gives comma-separated names such as "Basic, Parry",
            // which WeaponComponent splits on commas.
            return value.ToString().Replace("TwoHanded","Two-Handed");
        }
        public static string GetName(this WeaponRange value)
        {
            string text = value.ToString();

            var name = new System.Text.StringBuilder(text.Length);
            name.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]))
                    name.Append(' ');

                name.Append(text[i]);
            }
            return name.ToString();
        }
    }

}
