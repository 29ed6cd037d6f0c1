using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WFRP_Backend {
    public partial class Career : IAddable, ICharacterElement, IAdvanceable
    {
        [JsonIgnore]
        private static Dictionary<string, Career> CareerDictonary {
            get {
                // Built once on first access; later duplicate MainName entries overwrite earlier
                // ones.
                if (_CareerDictonary == null) {
                    _CareerDictonary = new Dictionary<string, Career>();
                    foreach (var c in GetAllCareerLocal(null)) {
                        _CareerDictonary[c.MainName] = c;
                    }
                }
                return _CareerDictonary;
            }
        }
        /// <summary>
        /// Deep copy via a JSON round trip, so the returned career shares no state with the cached
        /// one; members marked JsonIgnore are not carried over.
        /// </summary>
        private static Career Copy(Career source) {
            return JsonConvert.DeserializeObject<Career>(JsonConvert.SerializeObject(source));
        }
        public static Career Lookup(Character parent, string mainName) {
            // Throws KeyNotFoundException when mainName is not a known career.
            var a = Copy(CareerDictonary[mainName]);
            a.AddParent(parent);
            return a;
        }
    }
}
