/*
 * Models the armour side of a trapping. Qualities from this component and from the owning trapping
 * feed every derived value, so penalties, the durability buffer and per-location armour points are
 * recomputed on each read rather than stored. Damage is kept per equip location and clamped when
 * set. Each location's effective AP is AP plus the Durable buffer minus that location's damage.
 * TParent must be assigned before ActiveQualities, PenaltiesEffects, DurabilityDamage or
 * LocationAP is read, since all of them dereference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace WFRP_Backend
{
public class ArmorComponent : ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public Character? Parent { get; set; } = null;
        [Newtonsoft.Json.JsonIgnore]
        public Trapping TParent { get; set; } = null!;
    
        public Quality[] Qualities {get;set;} = System.Array.Empty<Quality>();
        public Effects Effects {get;set;} = new Effects();
        [Newtonsoft.Json.JsonProperty]
        private Effects _PenaltiesEffects = new Effects();
        [Newtonsoft.Json.JsonIgnore]
        public List<Quality> ActiveQualities
        {
            get
            {
                // The component's own qualities come first, then the trapping's. A new list is
                // built on every read, so changing it alters neither array.
                var qs = new List<Quality>(TParent.Qualities.Length + Qualities.Length);
                qs.AddRange(Qualities);
                qs.AddRange(TParent.Qualities);
                return qs;
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public List<Quality> InnerActiveQualities
        {
            get
            {
                return Qualities.ToList();
            }
        }
        
        #region Armour Points
        public int AP=0;
        [Newtonsoft.Json.JsonIgnore]
        public Effects PenaltiesEffects
        {
            get
            {
                Effects res = new Effects();
                // Each stored effect is copied into a new Effect, so the serialized
                // _PenaltiesEffects keep their unreduced modifiers and the reduction is applied
                // again on every read.
                _PenaltiesEffects.ForEach(x =>
                {
                    Effect eff = new Effect()
                    {
                        Affects = x.Affects,
                        ExactMatch = x.ExactMatch,
                        Id = x.Id,
						Modifier = x.Modifier,
                        ModifierFunction = x.ModifierFunction,
                        SetValue = x.SetValue,
                        Source = x.Source
                    };
                    int modifier = Convert.ToInt32(eff.Modifier);
                    // "Penalties" moves the value toward zero from either side and stops at zero;
                    // a zero penalty stays zero.
                    if (modifier < 0) {
                        modifier = System.Math.Min(modifier + ActiveQualities.Sum(q => q.GetModifier<int>("Penalties")), 0);
                    } else if (modifier > 0)
                    {
                        modifier = System.Math.Max(modifier - ActiveQualities.Sum(q => q.GetModifier<int>("Penalties")), 0);
                    }
                    // Each point of PenaltiesDoubling doubles the reduced modifier. For example,
                    // stored -3 with Penalties 1 and PenaltiesDoubling 1 gives min(-2,0) = -2,
                    // then -2 * 2 = -4.
                    int doublingPowers = ActiveQualities.Sum(q => q.GetModifier<int>("PenaltiesDoubling"));
                    eff.Modifier = modifier * System.Math.Pow(2, doublingPowers);
                    res.Add(eff);
                });
                return res;
            }
            set
            {
                // Stores the raw effects; only the getter applies the reduction.
                _PenaltiesEffects = value;
            }
            
        }
        [Newtonsoft.Json.JsonProperty]
        private (EquipLocations, int)[] _DurabilityDamage = null!;
        [Newtonsoft.Json.JsonIgnore]
        public (EquipLocations, int)[] LocationAP
        {
            get
            {
                // The Durable buffer absorbs damage before AP drops, and the result never exceeds
                // AP. With AP 2 and buffer 1, damage 1 gives 2, damage 2 gives 1 and damage 3
                // gives 0.
                return DurabilityDamage.Select(x => (x.Item1, Math.Clamp(AP+DurabilityBuffer-x.Item2, 0, AP))).ToArray();
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public (EquipLocations, int)[] DurabilityDamage
        {
            get
            {
                if (_DurabilityDamage == null)
                {
                    List<EquipLocations> eqs = new List<EquipLocations>();
                    // The list is built lazily on first read from the trapping's location flags,
                    // each starting at zero damage. Composite members such as Arms or Legs are
                    // also added when either of their bits is set, and None never matches.
                    foreach (var value in Enum.GetValues(typeof(EquipLocations)).Cast<EquipLocations>())
                    {
                        if ((value & TParent.EquipLocations) != 0)
                        {
                            eqs.Add(value);
                        }
                    }
                    _DurabilityDamage = eqs.Select(x => (x, 0)).ToArray();
                }
                return _DurabilityDamage;
            }
            set
            {
                // Each value is clamped to between 0 and the MaxDurabilityDamage at the time of
                // the set, so later changes to AP or Durable qualities do not re-clamp stored
                // values.
                _DurabilityDamage = value.Select(x => (x.Item1, Math.Clamp(x.Item2, 0, MaxDurabilityDamage))).ToArray();
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public int DurabilityBuffer
        {
            get
            {
                return ActiveQualities.Sum(x => x.GetModifier<int>("Durable"));
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        public int MaxDurabilityDamage { get { return AP + DurabilityBuffer; } }

        #endregion
        
        public void AddParent(Character Parent)
        {
            this.Parent = Parent;
        }
        
        public ArmorComponent(Character Parent)
        {
            this.Parent = Parent;
        }
        
        public ArmorComponent()
        {

        }
    }
}
