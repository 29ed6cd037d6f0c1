/*
 * Models one inventory item of a character: its cost, encumbrance, quantity and equip state, with
 * optional weapon, armour and container components. It also holds a hard-coded catalogue of melee
 * weapons, armour and containers, built by static factory methods. Catalogue methods create new
 * Trapping objects, optionally bound to a Character. AddParent links an item and its components to
 * that character, and AddToCharacter or ForceAddToCharacter then charges money, merges stacks and
 * stores the item through FirebaseHandler. Equip and DeEquip push effects onto the parent and pull
 * them off again, and RemoveFromCharacter undoes quality effects, equipment and container contents
 * before deleting the item. Amount and Equiped write to FirebaseHandler on every set, but Json.NET
 * reads and writes their private backing fields, so deserialising does not go through those
 * setters.
 */
using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// Instances are plain data for Json.NET. The Character link and the computed values are marked
    /// JsonIgnore, so only the item's own state is serialised.
    /// </summary>
    public class Trapping : ICharacterElement, IAddable, IRemovable
    {
        /// <summary>
        /// Every new instance gets a fresh GUID, whether it comes from a factory or from the
        /// parameterless constructor. CanAddToCharacter and CanEquip compare trappings by this Id,
        /// so two separately built catalogue objects of the same item never count as the same
        /// trapping.
        /// </summary>
        public string Id { get; init; } = Guid.NewGuid().ToString();
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>
        /// Qualities feed several members: CostToAddToCharacter uses their cost multipliers and Enc
        /// uses their "Enc" modifier. Stackable refuses any item that has one, and their effects
        /// are applied both on acquisition and on equipping.
        /// </summary>
        public Quality[] Qualities { get; set; } = Array.Empty<Quality>();
        /// <summary>
        /// These effects reach the parent only while the item is equipped. Equip adds them and
        /// DeEquip removes them.
        /// </summary>
        public Effects Effects { get; set; } = new();
        /// <summary>
        /// CanEquip compares these tags: the item cannot be equipped if a trapping reported at an
        /// overlapping location shares any tag with it. CreateArmor sets exactly one tag, and the
        /// weapon and container factories leave this empty.
        /// </summary>
        public string[] EquipTags { get; set; } = Array.Empty<string>();
        /// <summary>
        /// _Amount is the serialised value behind Amount. Json.NET writes this field directly, so
        /// loading a trapping does not call the Amount setter or its FirebaseHandler update.
        /// </summary>
        [JsonProperty]
        private int _Amount = 1;
        /// <summary>
        /// This is the quantity added to an existing stack when ForceAddToCharacter merges a
        /// purchase. It is also the bundle size that divides Amount in Enc's equipped discount.
        /// </summary>
        public int MinAmount { get; set; } = 1;

        /// <summary>
        /// Makes a deep copy by serialising to JSON and straight back, so the copy is built from
        /// new objects for everything Json.NET writes. Parent is JsonIgnore and comes back null.
        /// AddParent then restores it and points any Weapon, Armor or Container component of the
        /// copy back at the copy.
        /// </summary>
        public Trapping Copy()
        {
            var copy = JsonConvert.DeserializeObject<Trapping>(JsonConvert.SerializeObject(this));
            copy.AddParent(Parent);
            return copy;
        }

        #region OtherInformation

        /// <summary>
        /// This is the owning character. It is not serialised, so Copy and deserialised items must
        /// be re-bound through AddParent. Most instance members dereference it, so it has to be set
        /// before they are used.
        /// </summary>
        [JsonIgnore]
        public Character Parent { get; set; }

        [JsonIgnore]
        public int CostToAddToCharacter
        {
            // Multiplies CopperCost by the product of all quality CostMultiplier values. The seed
            // of 1.0 means an item without qualities costs exactly CopperCost. The int cast
            // truncates toward zero: a cost of 10 with one 0.75 multiplier is 7.5 and is charged
            // as 7, and 240 with 1.5 gives 360.
            get => (int)(CopperCost * Qualities.Select(x => x.CostMultiplier).Aggregate(1.0, (x, y) => x * y));
        }

        [JsonIgnore]
        public bool CanAddToCharacter
        {
            // True only when the parent can afford the multiplied cost and holds no trapping with
            // this Id. So an object already in the list cannot be bought a second time, while a
            // newly built catalogue object of the same item can.
            get => CostToAddToCharacter <= Parent.Money && !Parent.Trappings.Any(x => x.Id == Id);
        }
        /// <summary>
        /// Binds this item and each component that is present to the character, and sets each
        /// component's TParent back to this trapping. Items built with a null parent, and copies
        /// from Copy, rely on this call to complete their links.
        /// </summary>
        public void AddParent(Character Parent)
        {
            this.Parent = Parent;
            Weapon?.AddParent(Parent);
            if (Weapon != null) Weapon.TParent = this;
            Armor?.AddParent(Parent);
            if (Armor != null) Armor.TParent = this;
            Container?.AddParent(Parent);
            if (Container != null) Container.TParent = this;
        }
        #endregion
        #region Adding/Removing/Equiping
        /// <summary>
        /// This is the purchase path. It does nothing when CanAddToCharacter fails; otherwise it
        /// deducts the multiplied cost and then calls ForceAddToCharacter. Example: a character
        /// with 300 copper buying a 240-copper item without qualities is left with 60.
        /// </summary>
        public void AddToCharacter()
        {
            if (!CanAddToCharacter) return;
            Parent.Money -= CostToAddToCharacter;
            ForceAddToCharacter();
        }

        /// <summary>
        /// Adds the item with no affordability or duplicate check. AddToCharacter calls this after
        /// payment.
        /// </summary>
        public void ForceAddToCharacter()
        {
            // Quality effects are applied as soon as the item is acquired, whether or not it is
            // ever equipped.
            foreach (var quality in Qualities)
            {
                Parent.AddEffectRange(quality.Effects);
            }
            // A stackable item merges into the first held trapping with the same Name, Rarity, Enc
            // and CopperCost instead of being added. That trapping's Amount grows by MinAmount,
            // and its setter stores the new value. This instance is then dropped and never
            // persisted. Stackable requires an empty Qualities array, so the loop above added
            // nothing in the merge case.
            if (Stackable && Parent.Trappings.Any(x => x.Name == Name && x.Rarity == Rarity && x.Enc == Enc && x.CopperCost == CopperCost))
            {
                var existing = Parent.Trappings.First(x => x.Name == Name && x.Rarity == Rarity && x.Enc == Enc && x.CopperCost == CopperCost);
                existing.Amount += MinAmount;
                return;
            }
            // The item is stored through FirebaseHandler and then put in the in-memory list. Both
            // steps run only for a new, unmerged item.
            FirebaseHandler.AddTrapping(Parent.Id, this);
            Parent.Trappings.Add(this);
        }

        /// <summary>
        /// Reverses acquisition in this order: quality effects, equip effects through DeEquip,
        /// container contents, membership in the parent's list, its own place in any container, and
        /// finally the stored record.
        /// </summary>
        public void RemoveFromCharacter()
        {
            foreach (var quality in Qualities)
            {
                Parent.RemoveEffects(quality.Effects);
            }
            // DeEquip writes Equiped as false even when it already was, so that value is always
            // sent to FirebaseHandler here.
            DeEquip();
            if (Container != null)
            {
                // The contents are collected before Clear and removed afterwards. Each contained
                // item runs this same method, so a container held inside a container is emptied
                // depth-first. Null entries are skipped by the null-conditional call.
                var contents = Parent.TrappingsInContainer(this);
                Container.Clear();
                contents.ForEach(x => x?.RemoveFromCharacter());
            }
            Parent.Trappings.Remove(this);
            // If the item itself sits inside another container, it is also taken out of that
            // container's list. When it is loose, TrappingContainedIn yields null and the
            // null-conditional skips the Remove.
            Parent.TrappingContainedIn(this)?.Container.Remove(this);
            FirebaseHandler.RemoveTrapping(Parent.Id, this);
        }
        #endregion
        #region Properties

        [JsonIgnore]
        public int Amount
        {
            get => _Amount;
            // The new value is sent to FirebaseHandler before it is stored in memory. The JSON
            // fragment names the key _Amount, the same key Json.NET uses for the private field, so
            // the stored record and a later load agree. Parent?.Id passes null when the item has
            // no owner yet.
            set
            {
                FirebaseHandler.UpdateTrappingField(Parent?.Id, this, "{\"_Amount\":<FirebaseReplace>}", value);
                _Amount = value;
            }
        }
        /// <summary>
        /// This is the base price in copper units. MoneyConverter builds these values and
        /// CostString turns them into text.
        /// </summary>
        public int CopperCost { get; set; }
        /// <summary>
        /// Init-only. It is part of the key ForceAddToCharacter uses to find a matching stack.
        /// </summary>
        public Rarity Rarity { get; init; }
        [JsonProperty]
        private int _Enc;
        [JsonIgnore]
        public int Enc { get => Math.Max(0,_Enc + Qualities.Sum(x => x.GetModifier<int>("Enc")) - (Equiped ? 1 : 0)* (int)(Math.Ceiling((double)Amount / MinAmount))); }
        [JsonIgnore]
        public bool Stackable
        {
            // Stacking is allowed only for plain goods: no equip location, no container, zero base
            // encumbrance and no qualities. Each test returns false on its own, so the order of
            // the tests does not change the result.
            get
            {
                if (EquipLocations != EquipLocations.None) return false;
                if (Container != null) return false;
                if (_Enc > 0) return false;
                if (Qualities.Length > 0) return false;
                return true;
            }
        }

        #region EquipProperties
        [JsonIgnore]
        public bool CanEquip
        {
            // Returns false at the first failed check. The item must have an equip location and
            // not be equipped yet. It must be owned, meaning present by Id in the parent's list.
            // If it has a weapon component, that component must be equipable. It must not be
            // stored in a container. Only after these checks are the slot rules below applied.
            get
            {
                if (EquipLocations == EquipLocations.None)
                {
                    return false;
                }
                if (Equiped)
                {
                    return false;
                }
                if (Parent == null) return false;
                if (!Parent.Trappings.Any(x => x.Id == Id)) return false;
                if (Weapon != null && !Weapon.Equipable()) return false;
                if (Parent.TrappingContainedIn(Id) != null) return false;
                // A one-handed item fails if anything is reported at TwoHands, or if two or more
                // items are already reported at Hand. This allows at most two hand items: with two
                // held, Count is 2 and a third is refused.
                if ((EquipLocations & EquipLocations.Hand) != 0)
                {
                    if (Parent.GetTrappingsAtLocation(EquipLocations.TwoHands).Count > 0) return false;
                    if (Parent.GetTrappingsAtLocation(EquipLocations.Hand).Count > 1) return false;
                }
                // A two-handed item needs both the Hand and TwoHands locations to be empty.
                if ((EquipLocations & EquipLocations.TwoHands) != 0 && Parent.GetTrappingsAtLocation(EquipLocations.Hand | EquipLocations.TwoHands).Count > 0) return false;
                // Last, any trapping reported at this item's locations that shares an EquipTag
                // blocks it. Two "Light Armor" pieces on Body conflict, while a "Light Armor"
                // piece and a "Medium Armor" piece do not. Weapons from CreateMeleeWeapon have no
                // tags, so they never fail this check.
                foreach (var x in Parent.GetTrappingsAtLocation(EquipLocations))
                {
                    if (x.EquipTags.Intersect(EquipTags).Count() > 0) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Splits a copper amount at the same rates as MoneyConverter: 240 copper per gold and 12
        /// per silver. Because 240 is a multiple of 12, copperCost % 12 equals the copper left
        /// after gold and silver. Examples: 264 gives "1 GC 2/-", 250 gives "1 GC 0/10", 240 gives
        /// "1 GC", 30 gives "2/6", 4 gives "4p" and 0 gives "0p".
        /// </summary>
        public static string CostString(int copperCost)
        {
            int gold = copperCost / 240;
            int silver = (copperCost - (gold * 240)) / 12;
            int copper = copperCost % 12;
            if (gold > 0)
            {
                string s = "";
                s += gold.ToString() + " GC";
                if (silver > 0 || copper > 0)
                {
                    // The silver/copper part follows gold only when one of them is non-zero. A
                    // zero copper count prints as "-".
                    s += " " + silver + "/" + (copper > 0 ? copper : "-");
                }
                return s;
            }
            else if (silver > 0)
            {
                return silver + "/" + (copper > 0 ? copper : "-");
            }
            else
            {
                return copper + "p";
            }
        }
        #region Equiping
        /// <summary>
        /// Applies, in order: the trapping's own Effects, the effects of the weapon's and the
        /// armour's active inner qualities, the armour's Effects and PenaltiesEffects, and the
        /// trapping's quality effects. It then marks the item equipped. CanEquip rejects an item
        /// that is already equipped, so calling Equip twice cannot apply these effects twice.
        /// </summary>
        public void Equip()
        {
            if (!CanEquip) return;
            if (!Equiped)
            {
                Parent.AddEffectRange(Effects);
                Weapon?.InnerActiveQualities.ForEach(x => Parent.AddEffectRange(x.Effects));
                Armor?.InnerActiveQualities.ForEach(x => Parent.AddEffectRange(x.Effects));
                if (Armor != null)
                {
                    Parent.AddEffectRange(Armor.Effects);
                    Parent.AddEffectRange(Armor.PenaltiesEffects);
                }
                Qualities?.ForEach(x => Parent.AddEffectRange(x.Effects));
            }
            // The flag is set through the property, so the equipped state is also stored via
            // FirebaseHandler.
            Equiped = true;

        }
        /// <summary>
        /// Only when the item is equipped, it removes the trapping's Effects, the effects of the
        /// weapon's InnerQualities, the armour's active inner qualities, Effects and penalties, and
        /// the trapping's quality effects. On an unequipped item no effects change, but the flag is
        /// still written as false.
        /// </summary>
        public void DeEquip()
        {
            if (Equiped)
            {
                Parent.RemoveEffects(Effects);
                Weapon?.InnerQualities.ForEach(x => Parent.RemoveEffects(x.Effects));
                Armor?.InnerActiveQualities.ForEach(x => Parent.RemoveEffects(x.Effects));
                if (Armor != null)
                {
                    Parent.RemoveEffects(Armor.Effects);
                    Parent.RemoveEffects(Armor.PenaltiesEffects);
                }
                Qualities?.ForEach(x => Parent.RemoveEffects(x.Effects));
            }
            Equiped = false;
        }
        /// <summary>
        /// _Equiped is the persisted flag. Like _Amount, Json.NET writes this field directly, so
        /// loading an item does not call FirebaseHandler.
        /// </summary>
        [JsonProperty]
        private bool _Equiped;
        [JsonIgnore]
        public bool Equiped
        {
            get => _Equiped;
            set
            {
                // The value is sent under the serialised key _Equiped first, and only then updated
                // in memory.
                FirebaseHandler.UpdateTrappingField(Parent?.Id, this, "{\"_Equiped\":<FirebaseReplace>}", value);
                _Equiped = value;
            }
        }
        /// <summary>
        /// This is a flag set of the body locations the item occupies when equipped. CanEquip tests
        /// its Hand and TwoHands bits and passes the whole set to GetTrappingsAtLocation.
        /// </summary>
        public EquipLocations EquipLocations { get; set; }
        #endregion
        #endregion
        #endregion
        #region TrappingTypes
        /// <summary>
        /// The components are optional and may be combined; the Spiked Gauntlet below has both
        /// Armor and Weapon. Each component keeps its own Parent and a TParent back-reference,
        /// which the factories and AddParent set.
        /// </summary>
        public WeaponComponent? Weapon { get; set; }
        public ArmorComponent? Armor { get;set; }
        public ContainerComponent? Container {get;set; }
        #endregion
        #region Initializers

        /// <summary>
        /// Stores the owner only. Components assigned later still need TParent set, which each
        /// factory does itself.
        /// </summary>
        public Trapping(Character parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Json.NET uses this constructor when it rebuilds a trapping, as in Copy. Parent stays
        /// null until AddParent is called.
        /// </summary>
        public Trapping()
        {
        }
        #region StaticInitializers

        /// <summary>
        /// Converts mixed coins to copper at 12 copper per silver and 240 per gold. The positional
        /// order is copper, silver, gold, so MoneyConverter(6, 2, 1) is 6 + 24 + 240 = 270.
        /// </summary>
        public static int MoneyConverter(int copper = 0, int silver = 0, int gold = 0)
        {
            return copper + (silver * 12) + (gold * 240);
        }

        /// <summary>
        /// Builds an item with a WeaponComponent from positional data: primary and secondary weapon
        /// types, reach, damage, copper cost, encumbrance, rarity and equip slot. Null quality,
        /// flaw and extra-flaw lists become empty arrays. Damage is always tied to "SB", and
        /// EquipTags is left empty.
        /// </summary>
        public static Trapping CreateMeleeWeapon(Character? Parent, string name, string description, WeaponType primary, WeaponType secondary, WeaponRange range, int damage, int cost, int enc, Rarity rarity, EquipLocations equip = EquipLocations.Hand, Quality[]? qualities = null, Quality[]? flaws = null, Quality[]? extraFlaws = null)
        {
            var trapping = new Trapping(Parent)
            {
                Name = name,
                Description = description,
                CopperCost = cost,
                _Enc = enc,
                Rarity = rarity,
                EquipLocations = equip,
                Weapon = new WeaponComponent(Parent)
                {
                    Primary = primary,
                    Secondary = secondary,
                    Range = range,
                    Qualities = qualities ?? Array.Empty<Quality>(),
                    Flaws = flaws ?? Array.Empty<Quality>(),
                    ExtraFlaws = extraFlaws ?? Array.Empty<Quality>(),
                    CharacteristicDamage = "SB",
                    MeleeDamage = damage
                }
            };
            // The back-link is set after construction because the object initialiser runs before
            // trapping is assigned, so the initialiser cannot refer to it.
            trapping.Weapon.TParent = trapping;
            return trapping;
        }
        /// <summary>
        /// Builds an item with an ArmorComponent and a single EquipTag, which is the tag CanEquip
        /// compares. The optional effects become Armor.Effects and the penalties become
        /// Armor.PenaltiesEffects, and Equip applies both. Null arguments become empty Effects.
        /// </summary>
        public static Trapping CreateArmor(Character Parent, string name, int AP, int cost, int enc, Rarity rarity, EquipLocations equip, string tag, Quality[]? qualities = null, Effects? effects = null, Effects? penalties = null)
        {
            var trapping = new Trapping(Parent)
            {
                Name = name,
                CopperCost = cost,
                _Enc = enc,
                Rarity = rarity,
                EquipLocations = equip,
                EquipTags = new string[] { tag },
                Armor = new ArmorComponent(Parent)
                {
                    AP = AP,
                    Qualities = qualities ?? Array.Empty<Quality>(),
                    Effects = effects ?? new Effects(),
                    PenaltiesEffects = penalties ?? new Effects()
                }
            };
            // The same back-link step as in CreateMeleeWeapon.
            trapping.Armor.TParent = trapping;
            return trapping;
        }

        /// <summary>
        /// Builds an item with a ContainerComponent of the given capacity, and sets no equip
        /// location. Having a Container makes the item unstackable and makes RemoveFromCharacter
        /// clear and remove its contents.
        /// </summary>
        public static Trapping CreateContainer(Character Parent, string name, int cost, int enc, int capacity, Rarity rarity, string desc = "")
        {
            var trapping = new Trapping(Parent)
            {
                Name = name,
                CopperCost = cost,
                _Enc = enc,
                Rarity = rarity,
                Description = desc,
                Container = new ContainerComponent(Parent, capacity)
            };
            trapping.Container.TParent = trapping;
            return trapping;
        }

        /// <summary>
        /// Concatenates the catalogues selected by the mask bits, and each call builds new objects
        /// with new Ids. Example: MeleeWeapons | Containers returns all weapons first, then all
        /// containers, and no armour. AddRange enumerates each catalogue here, so the returned list
        /// is complete when the method returns.
        /// </summary>
        public static IEnumerable<Trapping> GetAllTrappingsLocal(Character? parent = null, TrappingTypes mask = TrappingTypes.All)
        {
            List<Trapping> trappings = new();
            if ((mask & TrappingTypes.MeleeWeapons) != 0) trappings.AddRange(GetAllMeleeWeaponsLocal(parent));
            if ((mask & TrappingTypes.Armor) != 0) trappings.AddRange(GetAllArmorLocal(parent));
            if ((mask & TrappingTypes.Containers) != 0) trappings.AddRange(GetAllContainers(parent));
            return trappings;
        }
        /// <summary>
        /// Deferred: each name is looked up only as the result is enumerated. An unmatched name
        /// yields null, so the output keeps the input's order and length.
        /// </summary>
        public static IEnumerable<Trapping?> Lookup(Character parent, IEnumerable<string> tNames)
        {
            foreach (var name in tNames)
            {
                yield return Lookup(parent, name);
            }
        }
        /// <summary>
        /// Searches only the melee weapon catalogue, comparing trimmed, lower-cased names, and
        /// returns the first match or null. So " warhammer " finds the one-handed Warhammer, which
        /// comes before the two-handed entry of the same name. The catalogue is lazy, so building
        /// stops at the match.
        /// </summary>
        public static Trapping? Lookup(Character parent, string tName)
        {
            return GetAllMeleeWeaponsLocal(parent).FirstOrDefault(x => x.Name.ToLower().Trim() == tName.ToLower().Trim());
        }
        /// <summary>
        /// The trappings every career of the class starts with, as far as the catalogue holds them.
        /// </summary>
        public static IEnumerable<Trapping> GetStartingTrappings(Character @char, Class @class)
        {
            // Courtiers and Warriors share one list, and every class without its own case takes
            // the default three names.
            string[] names = @class switch
            {
                Class.Courtiers or Class.Warriors => new[] { "Dagger", "Pouch" },
                Class.Rangers => new[] { "Dagger", "Pouch", "Backpack" },
                Class.Riverfolk => new[] { "Dagger", "Pouch", "Sling Bag", "Flask" },
                _ => new[] { "Dagger", "Pouch", "Sling Bag" },
            };
            // Matches exact, case-sensitive names against the full catalogue: "Dagger" comes from
            // the weapons and the other names from the containers, each matching one entry. The
            // items are only built; they are not added to the character or paid for.
            return GetAllTrappingsLocal(@char).Where(x => names.Contains(x.Name));
        }
        #endregion




        #endregion

        #region RawObjectDefinitions
        /// <summary>
        /// Lazily yields a new object for each weapon every time it is enumerated. parent may be
        /// null, which leaves the links to AddParent. Arguments after name and description follow
        /// CreateMeleeWeapon's order: primary type, secondary type, reach, damage, copper cost,
        /// encumbrance, rarity, equip slot, qualities, flaws and extra flaws.
        /// </summary>
        public static IEnumerable<Trapping> GetAllMeleeWeaponsLocal(Character? parent = null)
        {
            yield return CreateMeleeWeapon(
            parent,
            "Axe",
            "Much beloved of Dwarfs, the axe is not as agile in the hand as a sword but the heavy cleaving head can make a mess of armour and shields.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(silver: 10), 1, Rarity.Common, EquipLocations.Hand,
            new Quality[] { Quality.Hack },
            new Quality[] { Quality.Unbalanced }, null);
            
            // The Impale and Precise values used for the Bullock Knife get an asterisk on their
            // names, and the surprise-or-prone condition is put before their descriptions.
            var impale = Quality.Impale;
            impale.Name = "Impale*";
            impale.Description = "Applies only if target is Surprised or Prone" + "\n" + impale.Description;
            var precise = Quality.Precise;
            precise.Name = "Precise*";
            precise.Description = "Applies only if target is Surprised or Prone" + "\n" + precise.Description;
            yield return CreateMeleeWeapon(
            parent,
            "Bullock Knife",
            "The short, slim blade of a ballock knife makes for a poor weapon, unless you have a heavily armoured opponent at your mercy.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.VeryShort, 1, MoneyConverter(silver: 16), 0, Rarity.Scarce, EquipLocations.Hand,
            new Quality[] { impale, Quality.Penetrating, precise }, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Club",
            "Clubs are as often found as they are crafted. The price listed indicates that a purchaser needs such a weapon in a hurry, though if a Character is in a wooded environment, they can source themselves a club by passing an Extended Challenging (+0) Outdoor Survival Test requiring a total of 7 SL.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(silver: 4), 0, Rarity.Common, EquipLocations.Hand,
            null,
            new Quality[] { Quality.Undamaging, Quality.Unbalanced }, null);

            yield return CreateMeleeWeapon(
            parent,
            "Dagger",
            "These blades are crafted specifically for fighting. A broken sword may be employed as a dagger but gains the Dangerous Flaw if it lacks an integral hilt.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.VeryShort, 2, MoneyConverter(silver: 16), 0, Rarity.Common, EquipLocations.Hand,
            null, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Knife",
            "This entry covers short, sharp blades intended for purposes other than fighting, such as kitchen or hunting knives.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.VeryShort, 1, MoneyConverter(silver: 8), 0, Rarity.Common, EquipLocations.Hand,
            null, new Quality[] { Quality.Undamaging }, null);

            yield return CreateMeleeWeapon(
            parent,
            "Mace",
            "The typical mace is a metal shaft with a heavy head shaped in flanges or spiked protrusions. Whilst it is less wieldy than a sword it inflicts concussive blows.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(silver: 15), 1, Rarity.Common, EquipLocations.Hand,
            new Quality[] { Quality.Pummel },
            new Quality[] { Quality.Unbalanced }, null);

            yield return CreateMeleeWeapon(
            parent,
            "Military Pick",
            "Crude picks are little more than a metal spike on the end of a stick, though better made weapons are fashioned from steel. They are not agile weapons but are well designed to crack armour.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(silver: 15), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[] { Quality.Penetrating },
            new Quality[] { Quality.Unbalanced }, null);

            yield return CreateMeleeWeapon(
            parent,
            "Scimitar",
            "Popular in the east of the Empire, Kislev and Araby, the scimitar has a curved blade which can inflict terrible cutting wounds. Its design does compromise the welder’s ability to lunge and thrust, meaning that even though scimitars are a similar length to straight swords they have a shorter reach.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Short, 4, MoneyConverter(gold: 1), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[] { Quality.Slash(1) }
            , null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Sword",
            "The sword is the weapon by which all others are measured. A quality sword has a needle point tip for thrusting, a blade that is razor sharp to either side, and is balanced so that the weight is close to the hand, making it agile for attack and defence.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(gold: 1), 1, Rarity.Common, EquipLocations.Hand, null,
            null, null);

            // This one-handed Warhammer shares its name with the two-handed entry further down, so
            // name-based lookups return this one.
            yield return CreateMeleeWeapon(
            parent,
            "Warhammer",
            "Warhammers come in several designs, but typically have a flat heavy head on one side for inflicting pummelling damage, and a spiked point on the other for penetrating armour.",
            WeaponType.Basic, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(gold: 1), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[] { Quality.PummelOrPenetrating },
            new Quality[] { Quality.Unbalanced }, null);

            //CAVALRY

            yield return CreateMeleeWeapon(
            parent,
            "Cavalry Hammer",
            "Cavalry hammers are large, weighty weapons, favoured by the Knights of the White Wolf. On foot, they may be used with the Melee (Two-Handed) skill.",
            WeaponType.Cavalry | WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Long, 5, MoneyConverter(gold: 3), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Pummel}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Demi-Lance",
            "Lances and Demi-Lances count as Improvised Weapons if used on a round where you have not charged.\nLances resemble spears, but with a weighty grip designed to brace the weapon against the arm and chest of a charging knight. The demi-lance is similar, but shorter and lighter.",
            WeaponType.Cavalry, WeaponType.WS, WeaponRange.Long, 5, MoneyConverter(gold: 1), 2, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Impact, Quality.Impale}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Lance",
            "Lances and Demi-Lances count as Improvised Weapons if used on a round where you have not charged.\nLances resemble spears, but with a weighty grip designed to brace the weapon against the arm and chest of a charging knight. The demi-lance is similar, but shorter and lighter.",
            WeaponType.Cavalry, WeaponType.WS, WeaponRange.VeryLong, 6, MoneyConverter(gold: 1), 3, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Impact, Quality.Impale}, null, null);

            // The primary type combines the Basic, Cavalry and Fencing flags in one value.
            yield return CreateMeleeWeapon(
            parent,
            "Sabre",
            "The sabre is similar to the scimitar, but a little longer and straighter. It may be used on foot with Melee (Basic), though its Slash (1A) Quality becomes Slash (2A). Skilled fencers can make good use of a Sabre — used with Melee (Fencing), the sabre retains its Slash (1A) Quality.",
            WeaponType.Basic | WeaponType.Cavalry | WeaponType.Fencing, WeaponType.WS, WeaponRange.Average, 4, MoneyConverter(gold: 2), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Slash(1)}, null, null);

            //FENCING

            yield return CreateMeleeWeapon(
            parent,
            "Foil",
            "The foil is a light sword with a blade like a thin sharpened spike. They are light in the hand with a balance at the hilt, but short of a dramatic lunge they tend to only inflict small prinking injuries.",
            WeaponType.Fencing, WeaponType.WS, WeaponRange.Average, 3, MoneyConverter(gold: 5), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Fast, Quality.Impale, Quality.Precise}, new Quality[]{Quality.Undamaging}, null);

            yield return CreateMeleeWeapon(
            parent,
            "Rapier",
            "The rapier is a long thin sword. Like the foil it comes to a fine point for thrusting, but the sharp blade retains much of the cutting power of a traditional sword.",
            WeaponType.Fencing, WeaponType.WS, WeaponRange.Long, 2, MoneyConverter(gold: 5), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Fast, Quality.Impale}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Smallsword",
            "A light version of the foil. The smallsword is not considered a serious weapon and is more often employed in sporting contests or duels to first blood. Smallswords with blunt tips and blades are often used as sport weapons, gaining the Undamaging Flaw.",
            WeaponType.Fencing, WeaponType.WS, WeaponRange.Average, 2, MoneyConverter(gold: 4), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Fast, Quality.Impale, Quality.Precise}, null, null);

            //BRAWLING
            yield return CreateMeleeWeapon(
            parent,
            "Boat Hook",
            "Hooks are used by stevedores to help with loading and securing cargoes, but they can make vicious weapons if wielded with intent.",
            WeaponType.Brawling, WeaponType.WS, WeaponRange.Short, 4, MoneyConverter(silver: 6), 0, Rarity.Common, EquipLocations.Hand,
            new Quality[]{Quality.Trip}, new Quality[]{Quality.Undamaging}, null);

            yield return CreateMeleeWeapon(
            parent,
            "Garrote",
            "A garotte is a length of cord or wire intended to be slipped around the neck and drawn tight with the wielder’s hands. A Character in a coaching inn or urban location could make a garotte by passing an extended Challenging (+0) Trade (Chandler, Engineer, Tailor, or Tanner) Test requiring a total of 5 SL.",
            WeaponType.Brawling, WeaponType.WS, WeaponRange.Personal, 2, MoneyConverter(silver: 1), 0,Rarity.Rare, EquipLocations.TwoHands,
            new Quality[]{Quality.Entangle}, new Quality[]{Quality.Slow, Quality.Unbalanced, Quality.Undamaging}, null);

            // MoneyConverter(6, 2) is 6 copper plus 2 silver, 30 copper in all, which CostString
            // shows as "2/6".
            yield return CreateMeleeWeapon(
            parent,
            "Knuckledusters",
            "Brass knuckles can add considerable power to a fighter’s strikes, but a set of knuckledusters could be improvised from textiles and tools. A Character in an urban location can make themselves knuckledusters by passing an extended Challenging (+0) Trade (Carpenter, Engineer, Smith, Tailor or Tanner) Test requiring a total of 10 SL.",
            WeaponType.Brawling, WeaponType.WS, WeaponRange.Personal, 2, MoneyConverter(6, 2), 0, Rarity.Common, EquipLocations.Hand,
            null, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Sap",
            "A well-made Sap consists of a leather or textile sheath stuffed with sand, musket balls, iron rods or similar small heavy items. In desperation a sap could be constructed from suitable materials gathered from an urban environment. A Character in a tavern, shop, or urban location could make themselves a Sap by passing an Extended Challenging (+0) Trade (Carpenter, Engineer, Smith, Tailor or Tanner) Test requiring a total of 15 SL.",
            WeaponType.Brawling, WeaponType.WS, WeaponRange.Personal, 1, MoneyConverter(silver: 1), 0, Rarity.Rare, EquipLocations.Hand,
            new Quality[]{Quality.Pummel}, new Quality[]{Quality.Unbalanced, Quality.Undamaging}, null);
            //FLAILS
            yield return CreateMeleeWeapon(
            parent,
            "Grain Flail",
            "The common adage that peasants can beat their ploughshares into weapons is overstated, but a grain flail in the right hands is dangerous. A grain flail consists of a wooden handle connected to a heavy stick, known as a swipple, by a length of chain.",
            WeaponType.Flail, WeaponType.WS, WeaponRange.Average, 3, MoneyConverter(silver: 10), 1, Rarity.Common, EquipLocations.Hand,
            new Quality[]{Quality.Distract, Quality.Wrap}, 
            new Quality[]{Quality.Imprecise},
            new Quality[]{Quality.Dangerous});

            yield return CreateMeleeWeapon(
            parent,
            "Flail",
            "Flails made for the battlefield incorporate metal swipples and reinforcements to the handle, enabling them to pack a heftier punch.",
            WeaponType.Flail, WeaponType.WS, WeaponRange.Average, 5, MoneyConverter(gold: 2), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Distract, Quality.Wrap},null,
            new Quality[]{Quality.Dangerous});

            // Dangerous goes into the extra-flaws list, separate from the regular Tiring flaw.
            yield return CreateMeleeWeapon(
            parent,
            "Military Flail",
            "Flails made for the battlefield incorporate metal swipples and reinforcements to the handle, enabling them to pack a heftier punch.",
            WeaponType.Flail, WeaponType.WS, WeaponRange.Long, 6, MoneyConverter(gold: 3), 2, Rarity.Rare, EquipLocations.TwoHands,
            new Quality[]{Quality.Distract, Quality.Impact, Quality.Wrap}, new Quality[]{Quality.Tiring},
            new Quality[]{Quality.Dangerous});

            //PARRIES

            yield return CreateMeleeWeapon(
            parent,
            "Main Gauche",
            "A main gauche is a specially designed dagger used in fencing. It is so called because it is typically wielded in the left hand by right-handed fighters to complement a fencing weapon used as a primary weapon. A fighter with no Melee (Parrying) Skill could still use a main gauche, though they would call it a dagger and it would lose the Defensive Quality.",
            WeaponType.Parry, WeaponType.Basic | WeaponType.WS, WeaponRange.VeryShort, 2, MoneyConverter(gold: 1), 0,Rarity.Rare, EquipLocations.Hand,
            new Quality[]{Quality.Defensive}, null,null);

            // MoneyConverter(6, 2, 1) is 270 copper, which CostString shows as "1 GC 2/6".
            yield return CreateMeleeWeapon(
            parent,
            "Swordbreaker",
            "These weapons are designed like long daggers or sturdy shortswords. Their blades are thicker than those of swords, and along one side several deep grooves are cut into the blade. This design greatly compromises the weapon’s ability to cut, but enables a skilled user to catch an opponent’s blade and hold it fast.",
            WeaponType.Parry, WeaponType.WS, WeaponRange.Short, 1, MoneyConverter(6, 2, 1), 1, Rarity.Scarce, EquipLocations.Hand,
            new Quality[]{Quality.Defensive, Quality.TrapBlade}, null, null);

            // Base damage is 0, and the cost combines 10 silver and 1 gold into 360 copper.
            yield return CreateMeleeWeapon(
            parent,
            "Weighted Net",
            "A weighted net is cumbersome and clumsy, but capable of severely impeding an opponent’s fighting ability when used in a timely fashion. When making a Test to see if an opponent becomes entangled in a weighted net, the net has a Strength of 55.",
            WeaponType.Parry, WeaponType.WS, WeaponRange.Short, 0, MoneyConverter(silver: 10, gold: 1), 1, Rarity.Rare, EquipLocations.TwoHands,
            new Quality[]{Quality.Entangle, Quality.Defensive, Quality.Shield(1), Quality.Wrap}, 
            new Quality[]{Quality.Slow, Quality.Undamaging}, null);

            //POLEARMS

            yield return CreateMeleeWeapon(
            parent,
            "Ahlspiess",
            "The ahlspiess mounts a long thin spike on a spear shaft, compromising its ability to inflict cutting wounds in order to better penetrate armour.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.VeryLong, 3, MoneyConverter(gold: 2), 2, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Impale, Quality.Penetrating}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Bill",
            "Derived from a farming tool the bill features a hooked blade that can be used to snag foes or chop them down.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4,  MoneyConverter(gold: 2), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.HackOrTrip}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Halberd",
            "The archetypal weapon of the forces of the Empire, the halberd can be employed to similar effect as either a spear or an axe.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4, MoneyConverter(gold: 2), 3, Rarity.Common, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.HackOrImpale}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Mancatcher",
            "The mancatcher is a strange polearm with a semi-circular head festooned with short spikes. The weapon may catch a person around the neck, forcing them to cease struggling for fear of further injury. It is not often seen in the Empire, though Skaven and Hobgoblins regularly employ them. Some Mancatchers come with spring-loaded mechanisms. These cost 4 GC but the wielder benefits from a bonus of +20 to any Strength Tests made to entangle someone with the weapon.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 2,  MoneyConverter(gold: 2), 3, Rarity.Rare, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.Entangle}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Partizan",
            "Partizans are spears with thick leafshaped blades. Sacrificing some of the reach of the spear to inflict heavier cutting blows.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4,  MoneyConverter(gold: 2), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.ImpaleOrSlash(2)}, null, null);
            
            yield return CreateMeleeWeapon(
            parent,
            "Glaive",
            "Glaives are polearms that mount a cleaving blade or sword blade as their head. Sacrificing some of the reach of the spear to inflict heavier cutting blows.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4,  MoneyConverter(gold: 2), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.ImpaleOrSlash(2)}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Pollaxe",
            "The pollaxe takes many forms, but the archetypal design features a head with a short spike on the top for thrusting, an axe head to one side for cutting, and a hammer head on the other side for pummelling.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4,  MoneyConverter(gold: 2), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Defensive, Quality.HackOrImpaleOrPummel}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Spear",
            "Besides the club, the spear is probably the most ubiquitous weapon in the Old World. Almost all species and nations employ troops armed with spears, aside from the Dwarfs who tend to eschew polearms in general.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.VeryLong, 4,  MoneyConverter(silver: 15), 2,  Rarity.Common, EquipLocations.TwoHands,
            new Quality[]{Quality.Impale}, null, null);
            
            yield return CreateMeleeWeapon(
            parent,
            "Pike",
            "These very long heavy spears are not commonly employed outside of specially trained regiments. Tilean mercenaries are particularly famed for their mastery of pikes.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Massive, 4,  MoneyConverter(silver: 18), 4,  Rarity.Rare, EquipLocations.TwoHands,
            new Quality[]{Quality.Impale}, null, null);
            
            yield return CreateMeleeWeapon(
            parent,
            "Quaterstaff",
            "Quarterstaffs are straight lengths of wood about as tall as their wielder. They are as often found as they are crafted. The price listed indicates that a purchaser needs such a weapon in a hurry, though if a Character is in a wooded environment, they can source themselves a quarterstaff by passing an extended Challenging (+0) Outdoor Survival Test requiring a total of 20 SL.",
            WeaponType.Polearm, WeaponType.WS, WeaponRange.Long, 4,  MoneyConverter(silver: 3), 2, Rarity.Common, EquipLocations.TwoHands, 
            new Quality[]{Quality.Defensive, Quality.Pummel}, null, null);

            //TWO HANDED

            yield return CreateMeleeWeapon(
            parent,
            "Bastard Sword",
            "Also known as a hand-and-a-half sword, the bastard sword is longer and heavier than a typical blade, but shorter and lighter than a zweihander. A fighter with Melee (Basic) could use a bastard sword as a singlehanded weapon, but it gains the Tiring and Slow Flaws.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Long, 5, MoneyConverter(gold: 8), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Damaging, Quality.Defensive}, null, null);

            yield return CreateMeleeWeapon(
            parent,
            "Great Axe",
            "Rarely used by the Empire, but often employed by Norse tribes as a counter to heavy armour.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Long, 6, MoneyConverter(gold: 4), 3, Rarity.Common, EquipLocations.TwoHands,
            new Quality[]{Quality.Hack, Quality.Impact}, new Quality[]{Quality.Tiring}, null);

            yield return CreateMeleeWeapon(
            parent,
            "Flamberge Zweihander",
            "The Empire’s famous greatsword regiments are armed with massive steel blades, as long as many polearms. Certain master armourers go to even greater lengths in adding waves and serrated edges to their swords. These weapons are known as flamberge blades, and the wounds they inflict can be deeper as a result of their cutting power.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Long, 5, MoneyConverter(gold: 30), 3, Rarity.Exotic, EquipLocations.TwoHands,
            new Quality[]{Quality.Damaging, Quality.Hack, Quality.Slash(2)}, null, null);
            
            yield return CreateMeleeWeapon(
            parent,
            "Pick",
            "Two-handed military picks are rarely seen, their use being superseded by various forms of polearm. Certain subterranean species are known to employ them.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Average, 5, MoneyConverter(silver: 9), 3, Rarity.Common, EquipLocations.TwoHands,
            new Quality[]{Quality.Damaging, Quality.Impale}, new Quality[]{Quality.Slow}, null);

            // The two-handed Warhammer. It has the same name as the earlier one-handed entry, so
            // Lookup never returns it.
            yield return CreateMeleeWeapon(
            parent,
            "Warhammer",
            "The two-handed warhammer is a difficult weapon to master, but it is associated with the Dwarfs and the Sigmarite cult.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Average, 6,  MoneyConverter(gold: 3), 3, Rarity.Common, EquipLocations.TwoHands,
            new Quality[]{Quality.Damaging, Quality.Pummel}, new Quality[]{Quality.Slow},null);
            
            yield return CreateMeleeWeapon(
            parent,
            "Zweihander",
            "The Empire’s famous greatsword regiments are armed with massive steel blades, as long as many polearms. Certain master armourers go to even greater lengths in adding waves and serrated edges to their swords. These weapons are known as flamberge blades, and the wounds they inflict can be deeper as a result of their cutting power.",
            WeaponType.TwoHanded, WeaponType.WS, WeaponRange.Long, 5, MoneyConverter(gold: 10), 3, Rarity.Scarce, EquipLocations.TwoHands,
            new Quality[]{Quality.Damaging, Quality.Hack}, null, null);
        }

        /// <summary>
        /// Arguments after the name are AP, copper cost, encumbrance, rarity, locations and equip
        /// tag, followed by optional qualities and, passed by name, effects or penalties. Like the
        /// other catalogues, it yields new objects on each enumeration.
        /// </summary>
        public static IEnumerable<Trapping> GetAllArmorLocal(Character? parent = null)
        {
            // The location set covers Body and both arms, so CanEquip checks for tag conflicts
            // across all three locations at once.
            yield return CreateArmor(parent, "Leather Jack", 1, MoneyConverter(silver: 12), 1,Rarity.Common, EquipLocations.Body | EquipLocations.LeftArm | EquipLocations.RightArm, "Light Armor");
            yield return CreateArmor(parent, "Leather Jerkin", 1, MoneyConverter(silver: 10), 1,Rarity.Common, EquipLocations.Body, "Light Armor");
            yield return CreateArmor(parent, "Leather Leggings", 1, MoneyConverter(silver: 14), 1, Rarity.Common, EquipLocations.Legs, "Light Armor");
            yield return CreateArmor(parent, "Leather Skullcap", 1, MoneyConverter(silver: 8),0, Rarity.Common, EquipLocations.Head, "Light Armor");

            yield return CreateArmor(parent, "Leather Breastplate", 2, MoneyConverter(silver: 8), 1, Rarity.Scarce, EquipLocations.Body, "Heavy Armor",
                new Quality[] { Quality.Weakpoints });

            // Each penalty Effect names a skill modifier and an amount, with the armour's name as
            // the last argument. These penalties reach the character only while the armour is
            // equipped.
            yield return CreateArmor(parent, "Mail Chausses", 2, MoneyConverter(gold: 2), 3, Rarity.Scarce, EquipLocations.Legs, "Medium Armor",
                new Quality[] { Quality.Flexible }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Mail Chausses") });

            yield return CreateArmor(parent, "Mail Coat", 2, MoneyConverter(gold: 3),3, Rarity.Common, EquipLocations.Body | EquipLocations.LeftArm | EquipLocations.RightArm, "Medium Armor",
                new Quality[] { Quality.Flexible }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Mail Coat") });
            
            // The coif carries two penalties, one for Stealth and one for Perception, and Equip
            // adds both.
            yield return CreateArmor(parent, "Mail Coif", 2, MoneyConverter(gold: 1), 2, Rarity.Scarce, EquipLocations.Head, "Medium Armor",
                new Quality[] { Quality.Flexible, Quality.Partial }, 
                penalties: new Effects() { 
                    new Effect(false, false, "Stealth TotalModifier", -10, "Mail Coif"),
                    new Effect(false, false, "Perception PercentageModifier", -10, "Mail Coif")
                });

            yield return CreateArmor(parent, "Mail Shirt", 2, MoneyConverter(gold: 2),2, Rarity.Common, EquipLocations.Body, "Medium Armor",
                new Quality[] { Quality.Flexible }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Mail Shirt") });

            yield return CreateArmor(parent, "Plate Breastplate", 2, MoneyConverter(gold: 10),3, Rarity.Scarce, EquipLocations.Body, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Plate Breastplate") });
            
            yield return CreateArmor(parent, "Open Helm", 2, MoneyConverter(gold: 2),1, Rarity.Common, EquipLocations.Head, "Heavy Armor",
                new Quality[] { Quality.Partial }, 
                penalties: new Effects() { 
                    new Effect(false, false, "Stealth TotalModifier", -10, "Open Helm"),
                    new Effect(false, false, "Perception PercentageModifier", -10, "Open Helm")
                });
            
            yield return CreateArmor(parent, "Plate Leggings", 2, MoneyConverter(gold: 10), 3,Rarity.Rare, EquipLocations.Legs, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -20, "Plate Leggings") });

            yield return CreateArmor(parent, "Helm", 2, MoneyConverter(gold: 3),2,Rarity.Rare, EquipLocations.Head, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints },
                penalties: new Effects() { 
                    new Effect(false, false, "Stealth TotalModifier", -10, "Helm"),
                    new Effect(false, false, "Perception PercentageModifier", -20, "Helm")
                });
            
            yield return CreateArmor(parent, "Bracers", 2, MoneyConverter(gold: 8),3, Rarity.Rare, EquipLocations.Arms, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Bracers") });

        // Built as armour first, then given a weapon component. Because trapping is already
        // assigned at that point, TParent can be set inside the initialiser. With a Weapon
        // present, CanEquip also requires Weapon.Equipable().
        var trapping = CreateArmor(parent, "Spiked Gauntlet", 2, MoneyConverter(gold: 10), 3,Rarity.Rare, EquipLocations.Arms, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Spiked Gauntlet") });
        trapping.Weapon = new WeaponComponent(parent)
            {                
                TParent = trapping,
                Primary = WeaponType.Brawling,
                Secondary = WeaponType.WS,
                Range = WeaponRange.Personal,
                Qualities = new Quality[]{Quality.Impale},
                Flaws = new Quality[]{Quality.Unbalanced},
                ExtraFlaws = Array.Empty<Quality>(),
                CharacteristicDamage = "SB",
                MeleeDamage = 3
            };
            yield return trapping;

        // Built the same way as the Spiked Gauntlet, with a weapon component that has no qualities
        // and the Undamaging flaw.
        var lockedGauntlet = CreateArmor(parent, "Locked  Gauntlet", 2, MoneyConverter(gold: 9), 3,Rarity.Rare, EquipLocations.Arms, "Heavy Armor",
                new Quality[] { Quality.Impenetrable, Quality.Weakpoints }, penalties: new Effects() { new Effect(false, false, "Stealth TotalModifier", -10, "Locked Gauntlet") });
        lockedGauntlet.Weapon = new WeaponComponent(parent)
            {                
                TParent = lockedGauntlet,
                Primary = WeaponType.Brawling,
                Secondary = WeaponType.WS,
                Range = WeaponRange.Personal,
                Qualities = Array.Empty<Quality>(),
                Flaws = new Quality[]{Quality.Undamaging},
                ExtraFlaws = Array.Empty<Quality>(),
                CharacteristicDamage = "SB",
                MeleeDamage = 2
            };
        // The description is set after creation because CreateArmor has no description parameter.
        lockedGauntlet.Description = "If a Character equipped with a locked gauntlet would normally be forced to drop an item held in that hand, they do not drop it. Instead, they suffer a -20 penalty to any Tests made with that item, including Melee Tests, for however long the circumstances that would have caused them to drop it remain in effect (to a minimum of one turn). If something occurs during this time that would cause them to drop the item again, they drop it despite wearing a locked gauntlet.";
            yield return lockedGauntlet;
        }



        /// <summary>
        /// Arguments are name, copper cost, encumbrance, capacity and rarity. Like the other
        /// catalogues, this yields new objects on each enumeration.
        /// </summary>
        public static IEnumerable<Trapping> GetAllContainers(Character? parent = null)
        {
            // MoneyConverter(copper: 10, silver: 4) is 58 copper, which CostString shows as
            // "4/10".
            yield return CreateContainer(parent, "Backpack", MoneyConverter(copper: 10, silver: 4), 2, 4, Rarity.Common);
            yield return CreateContainer(parent, "Barrel", MoneyConverter(silver: 8), 6, 12, Rarity.Common);
            yield return CreateContainer(parent, "Cask", MoneyConverter(silver: 3), 2, 4, Rarity.Common);
            // Capacity 0 here, as for Pewter Stein and Scroll Case.
            yield return CreateContainer(parent, "Flask", MoneyConverter(silver: 5), 0, 0, Rarity.Common);
            yield return CreateContainer(parent, "Jug", MoneyConverter(copper: 2, silver: 3), 1, 1, Rarity.Common);
            yield return CreateContainer(parent, "Pewter Stein", MoneyConverter(silver: 4), 0, 0, Rarity.Common);
            // Costs 4 copper, which CostString shows as "4p"; it has no encumbrance and a capacity
            // of 1.
            yield return CreateContainer(parent, "Pouch", MoneyConverter(copper: 4), 0, 1, Rarity.Common);
            yield return CreateContainer(parent, "Sack", MoneyConverter(silver: 1), 2, 4, Rarity.Common);
            yield return CreateContainer(parent, "Large Sack", MoneyConverter(copper: 6, silver: 1), 3, 6, Rarity.Common);
            yield return CreateContainer(parent, "Saddlebags", MoneyConverter(silver: 18), 4, 8, Rarity.Common);
            yield return CreateContainer(parent, "Sling Bag", MoneyConverter(silver: 1), 1, 2, Rarity.Common);
            yield return CreateContainer(parent, "Scroll Case", MoneyConverter(silver: 16), 0, 0, Rarity.Scarce);
            yield return CreateContainer(parent, "Waterskin", MoneyConverter(copper: 8, silver: 1), 1, 1, Rarity.Common);

        }
        #endregion

    }

}
