/*
 * Holds a weapon's combat data for a trapping and derives its live values from the owning
 * character. Active qualities depend on proficiency: the names in Primary are matched against the
 * character's Melee or Ranged skills, and a match adds Qualities while a miss adds ExtraFlaws.
 * Damage combines the melee or ranged base, an extra-damage Property, a characteristic bonus and
 * the current durability damage. Most derived properties dereference Parent with the
 * null-forgiving operator, so AddParent or the Character constructor must run before they are
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WFRP_Backend
{
public class WeaponComponent : ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public Character? Parent { get; set; } = null;
        [Newtonsoft.Json.JsonIgnore]
        public Trapping TParent { get; set; } = null!;
    
        public WeaponType Primary { get; set; }
        public WeaponType Secondary { get; set; }
        public Quality[] Qualities {get;set;} = System.Array.Empty<Quality>();
        public Quality[] Flaws {get;set;} = System.Array.Empty<Quality>();
        public Quality[] ExtraFlaws {get;set;} = System.Array.Empty<Quality>();
        [Newtonsoft.Json.JsonIgnore]
        public List<Quality> ActiveQualities
        {
            get
            {
                // The order is trapping qualities, then Flaws, then either Qualities or
                // ExtraFlaws. Flaws apply whether or not the character is proficient.
                var qs = new List<Quality>(TParent.Qualities);
                qs.AddRange(Flaws);
                bool proficient = false;

                // Primary's display name is split so each flag is tested separately. For example,
                // Basic | Parry tests "Basic" and "Parry", and TwoHanded is tested as
                // "Two-Handed".
                var split = Primary.GetName().Split(',').Select(x => x.Trim());
                // Only a Custom range selects the Ranged skill; every named range is checked
                // against Melee.
                string skill = Range == WeaponRange.Custom ? "Ranged" : "Melee";
                foreach (var name in split) 
                {
                    if (Parent!.HasSkill(skill, name))
                    {
                        proficient = true;
                        break;
                    }
                }
                if (proficient)
                {
                    qs.AddRange(Qualities);
                }
                else
                {
                    qs.AddRange(ExtraFlaws);
                }
                return qs;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<Quality> InnerQualities
        {
            get
            {
                // Lists every quality and flaw regardless of proficiency, without the trapping's
                // qualities.
                var qs = new List<Quality>();
                qs.AddRange(Flaws);
                qs.AddRange(Qualities);
                qs.AddRange(ExtraFlaws);
                return qs;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<Quality> InnerActiveQualities
        {
            get
            {
                // Uses the same proficiency test as ActiveQualities but leaves out the trapping's
                // qualities.
                var qs = new List<Quality>();
                qs.AddRange(Flaws);
                bool proficient = false;

                var split = Primary.GetName().Split(',').Select(x => x.Trim());
                string skill = Range == WeaponRange.Custom ? "Ranged" : "Melee";
                foreach (var name in split) 
                {
                    if (Parent!.HasSkill(skill, name))
                    {
                        proficient = true;
                        break;
                    }
                }
                if (proficient)
                {
                    qs.AddRange(Qualities);
                }
                else
                {
                    qs.AddRange(ExtraFlaws);
                }
                return qs;
            }
        }
        public string CharacteristicDamage="";
        [Newtonsoft.Json.JsonIgnore]
        public int Damage
        {
            get
            {
                // The damage beyond the buffer, at least zero, is subtracted from the bonus.
                // Damage 3, buffer 1 gives max(2,0)=2.
                var excessDurabilityDamage = Math.Max(DurabilityDamage - DurabilityBuffer, 0);
                var characteristicBonus = Parent!.GetCharacteristicBonusOrDefault(CharacteristicDamage)-excessDurabilityDamage;
                // A positive MeleeDamage takes the melee path even if RangedDamage is also set.
                // For example, MeleeDamage 4 with extra 0, a characteristic bonus of 3 and an
                // excess of 2 gives 4 + 0 + 1, plus the MeleeDamage quality modifiers.
                if (MeleeDamage > 0)
                {
                    return MeleeDamage + ExtraMeleeDamage.Value + characteristicBonus + ActiveQualities.Sum(x => x.GetModifier<int>("MeleeDamage"));
                }
                else
                {
                    return RangedDamage + ExtraRangedDamage.Value + characteristicBonus + ActiveQualities.Sum(x => x.GetModifier<int>("RangedDamage"));
                }
            }
        }
        #region Melee
        public int MeleeDamage=0;
        public Property<int> ExtraMeleeDamage;
        #endregion
        #region Ranged
        public int RangedDamage=0;
        public Property<int> ExtraRangedDamage;
        
        public WeaponRange Range=WeaponRange.Custom;
        public string CustomRange="";
        public string RangeText
        {
            get
            {
                if (Range != WeaponRange.Custom)
                {
                    return Range.GetName();
                }
                else
                {
                    return CustomRange;
                }
            }
        }
        #endregion
        #region Durability
        [Newtonsoft.Json.JsonProperty]
        private int _DurabilityDamage=0;
        [Newtonsoft.Json.JsonIgnore]
        public int DurabilityDamage
        {
            get { return _DurabilityDamage; }
            set
            {
                // The value is clamped to between 0 and MaxDurabilityDamage. The whole component
                // is then written to Firebase under the trapping's Weapon field, so every set
                // triggers an update even when the value is unchanged.
                _DurabilityDamage = Math.Clamp(value, 0, MaxDurabilityDamage);
                FirebaseHandler.UpdateTrappingField(Parent!.Id, TParent, "{\"Weapon\":<FirebaseReplace>}", this);
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public int MaxDurabilityDamage { get { return MeleeDamage + RangedDamage + DurabilityBuffer; } }
        [Newtonsoft.Json.JsonIgnore]
        public int DurabilityBuffer
        {
            get
            {
                return ActiveQualities.Sum(x => x.GetModifier<int>("Durable"));
            }
        }
        #endregion
        #region Misc
        [Newtonsoft.Json.JsonProperty]
        private int _BonusToTest = 0;
        [Newtonsoft.Json.JsonIgnore]
        public int BonusToTest { get { return _BonusToTest + ActiveQualities.Sum(x => x.GetModifier<int>("BonusToTest")); } }
        #endregion
        public void AddParent(Character Parent)
        {
            this.Parent = Parent;
            // The extra-damage Property objects keep their own Parent reference, so it is updated
            // along with this one.
            ExtraMeleeDamage.Parent = Parent;
            ExtraRangedDamage.Parent = Parent;
        }
        public bool Equipable()
        {
            // Unlike ActiveQualities, this checks both Primary and Secondary and accepts either
            // skill category. A WS or BS flag alone is enough.
            var split = (Primary | Secondary).GetName().Split(',').Select(x => x.Trim());
            foreach (var name in split) 
            {
                if (name == "WS" || name == "BS" || Parent!.HasSkill("Melee", name) || Parent!.HasSkill("Ranged", name))
                {
                    return true;
                }
            }
            return false;
        }
        public WeaponComponent(Character Parent)
        {
            this.Parent = Parent;
            // The extra-damage Properties are created only here; the parameterless constructor
            // leaves them unassigned.
            ExtraMeleeDamage = new Property<int>(nameof(ExtraMeleeDamage), Parent);
            ExtraRangedDamage = new Property<int>(nameof(ExtraRangedDamage), Parent);
        }
        
        public WeaponComponent()
        {

        }
    }
}
