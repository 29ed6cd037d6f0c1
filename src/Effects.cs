namespace WFRP_Backend
{
    /// <summary>
    /// The effects on a character or an item. stateID is a hash of their content, so it changes
    /// whenever an effect is added, removed or modified, and caches can be keyed on it.
    /// </summary>
    public class Effects : List<Effect>
    {
        public uint stateID
        {
            get
            {
                var hash = new HashCode();
                foreach (var e in this)
                {
                    hash.Add(e.Id);
                    hash.Add(e.Affects);
                    hash.Add(e.ExactMatch);
                    hash.Add(e.Modifier);
                    hash.Add(e.SetValue);
                }
                return (uint)hash.ToHashCode();
            }
        }
        public void AddRangeEffect(IEnumerable<Effect> effects)
        {
            AddRange(effects);
        }
        /// <summary>
        /// Removes every effect that shares an Id with one of the given effects.
        /// </summary>
        public void RemoveEffect(Effects effects)
        {
            var ids = effects.Select(x => x.Id).ToHashSet();
            RemoveAll(x => ids.Contains(x.Id));
        }
        /// <summary>
        /// Applies the effects that reach name: SetValue effects replace the value first, the
        /// others then add to a number or append a line to a text.
        /// </summary>
        public T AddModifiers<T>(string name, T value, Character character)
        {
            var matching = this.Where(x => x.Matches(name)).ToList();
            foreach (var e in matching.Where(x => x.SetValue))
            {
                value = Convert<T>(e.Modifier);
            }
            foreach (var e in matching.Where(x => !x.SetValue))
            {
                if (value is string text)
                    value = (T)(object)(text == "" ? e.Modifier.ToString() : text + "\n" + e.Modifier);
                else
                    value = Convert<T>(System.Convert.ToDouble(value) + System.Convert.ToDouble(e.Modifier));
            }
            return value;
        }
        private static T Convert<T>(object modifier)
        {
            if (typeof(T) == typeof(string))
                return (T)(object)modifier.ToString();
            return (T)System.Convert.ChangeType(modifier, typeof(T));
        }
    }
}
