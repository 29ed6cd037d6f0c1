/*
 * Tracks which of the owning character's trappings sit inside this container by keeping their ids,
 * with a capacity fixed at construction. AddCarried and Remove each push the whole component to
 * Firebase under the trapping's Container field, while Clear changes only the in-memory list.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
namespace WFRP_Backend
{
    public class ContainerComponent : ICharacterElement
    {
        [Newtonsoft.Json.JsonIgnore]
        public Character? Parent { get; set; } = null;
        [Newtonsoft.Json.JsonIgnore]
        public Trapping TParent { get; set; } = null!;
    
        [Newtonsoft.Json.JsonProperty]
        private int _Capacity { get; set; }
                
        [Newtonsoft.Json.JsonIgnore]
        public int Capacity { get { return _Capacity; } }
        [Newtonsoft.Json.JsonProperty]
        private List<string> Carries { get; set; } = new List<string>();
        public void AddCarried(Trapping trap)
        {
            Debug.Assert(trap != null);
            // Carries is a list, so the same id can be added twice; Remove takes out only the
            // first occurrence.
            Carries.Add(trap.Id);
            FirebaseHandler.UpdateTrappingField(Parent?.Id, TParent, "{\"Container\":<FirebaseReplace>}", this);
        }
        public void Remove(Trapping trap)
        {
            Carries.Remove(trap.Id);
            FirebaseHandler.UpdateTrappingField(Parent?.Id, TParent, "{\"Container\":<FirebaseReplace>}", this);
        }
        public bool Contains(Trapping trap) { return Carries.Contains(trap.Id); }
        public bool Contains(string id) { return Carries.Contains(id); }
        [Newtonsoft.Json.JsonIgnore]
        public int Count { get { return Carries.Count; } }
        public void AddParent(Character Parent)
        {
            this.Parent = Parent;
        }
        public void Clear()
        {
            Carries.Clear();
        }
        [Newtonsoft.Json.JsonIgnore]
        public int CurrentCarryEnc { get { return Parent!.Trappings.Sum(x => Carries.Contains(x.Id) ? x.Enc : 0); } }

        #region Constructors
        public ContainerComponent()
        {

        }
        public ContainerComponent(Character parent, int cap)
        {
            this.Parent = parent;
            this._Capacity = cap;
        }
        #endregion
    }
}
