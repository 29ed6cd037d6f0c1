using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A named value of a character. The stored value is what is saved; reading Value adds the
    /// parent character's effects that target Name.
    /// </summary>
    public class Property<T>
    {
        public string Name { get; set; } = "";
        [JsonIgnore]
        public Character? Parent { get; set; }
        /// <summary>
        /// Saved as "Value", so the JSON holds the stored value and never the modified one.
        /// </summary>
        [JsonProperty("Value")]
        private T _Value;
        [JsonIgnore]
        public T UnmodifiedValue { get { return _Value; } set { _Value = value; } }
        /// <summary>
        /// Reading applies the parent's effects; setting stores the given value as it is.
        /// </summary>
        [JsonIgnore]
        public T Value
        {
            get { return Parent == null ? _Value : Parent.GetEffectModifiers(Name, _Value); }
            set { _Value = value; }
        }
        public static implicit operator T(Property<T> property)
        {
            return property.Value;
        }
        public Property(string name, Character parent, T value = default)
        {
            Name = name;
            Parent = parent;
            _Value = value;
        }
        public Property()
        {
        }
    }
}
