using Newtonsoft.Json;

namespace WFRP_Backend
{
    /// <summary>
    /// A change to every character property whose name Affects reaches: a number added, a line of
    /// text appended, or, with SetValue, the value replaced.
    /// </summary>
    public class Effect
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public string Affects { get; set; } = "";
        public bool ExactMatch { get; set; }
        public object Modifier { get; set; } = 0;
        /// <summary>
        /// Carried along with the effect for the app; nothing here evaluates it.
        /// </summary>
        public string? ModifierFunction { get; set; }
        public bool SetValue { get; set; }
        public string Source { get; set; } = "";

        public Effect(bool setValue, bool exactMatch, string affects, object modifier, string source)
        {
            SetValue = setValue;
            ExactMatch = exactMatch;
            Affects = affects;
            Modifier = modifier;
            Source = source;
        }
        public Effect()
        {
        }
        /// <summary>
        /// Exact: the whole name. Otherwise every word of Affects must be a word of the name, so
        /// "Stealth TotalModifier" reaches "Stealth Rural TotalModifier".
        /// </summary>
        public bool Matches(string name)
        {
            if (ExactMatch)
                return Affects == name;
            var words = name.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return Affects.Split(' ', StringSplitOptions.RemoveEmptyEntries).All(x => words.Contains(x));
        }
        /// <summary>
        /// A copy with a new Id, for an effect that is applied once more.
        /// </summary>
        public Effect Renewed()
        {
            return new Effect(SetValue, ExactMatch, Affects, Modifier, Source) { ModifierFunction = ModifierFunction };
        }
    }
}
