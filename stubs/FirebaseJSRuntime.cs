// STAND-IN: this file stands in for the browser app's JavaScript functions over Firebase
// (sign-in and the realtime database) that FirebaseHandler invokes through IJSRuntime. It keeps
// the characters of each user in memory, as JSON, and applies every call to them.
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WFRP_Backend.Stubs
{
    /// <summary>
    /// An IJSRuntime that answers FirebaseHandler's calls from an in-memory store of characters
    /// per user. Sign-in is a plain stand-in: UserId is whoever the caller says is signed in.
    /// </summary>
    public class FirebaseJSRuntime : IJSRuntime
    {
        /// <summary>
        /// The signed-in user, as firebaseGetUid answers it; firebaseLogout clears it.
        /// </summary>
        public string? UserId { get; set; }
        private readonly Dictionary<string, Dictionary<string, JObject>> _Store = new();
        private int _NextId = 1;

        public FirebaseJSRuntime(string? userId = null)
        {
            UserId = userId;
        }

        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args)
        {
            return InvokeAsync<TValue>(identifier, CancellationToken.None, args);
        }

        /// <summary>
        /// Answers at once through ValueTask.FromResult and ignores the cancellation token, unlike
        /// Blazor's JSRuntime, which sends the call to JavaScript and can be cancelled; the result
        /// is cast straight to TValue, not deserialized from JSON, so a result of another type
        /// throws InvalidCastException.
        /// </summary>
        public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
        {
            var a = args ?? Array.Empty<object?>();
            object? result = Invoke(identifier, a);
            return ValueTask.FromResult(result == null ? default! : (TValue)result);
        }

        private Dictionary<string, JObject> Characters(object? uid)
        {
            string key = uid?.ToString() ?? "";
            if (!_Store.TryGetValue(key, out var characters))
                _Store[key] = characters = new Dictionary<string, JObject>();
            return characters;
        }
        private JObject? Character(object? cid, object? uid)
        {
            return Characters(uid).GetValueOrDefault(cid?.ToString() ?? "");
        }
        /// <summary>
        /// The element of a list of the character whose key fields equal the given values.
        /// </summary>
        private static JObject? Element(JObject? character, string list, Func<JObject, bool> match)
        {
            return (character?[list] as JArray)?.OfType<JObject>().FirstOrDefault(match);
        }
        /// <summary>
        /// Writes every top-level field of the JSON update onto the target.
        /// </summary>
        private static void Merge(JObject? target, object? update)
        {
            if (target == null) return;
            foreach (var field in JObject.Parse(update!.ToString()!).Properties())
                target[field.Name] = field.Value;
        }
        private static void Append(JObject? character, string list, object? json)
        {
            if (character == null) return;
            if (character[list] is not JArray array)
                character[list] = array = new JArray();
            array.Add(JToken.Parse(json!.ToString()!));
        }
        private static void Remove(JObject? character, string list, object? id)
        {
            Element(character, list, x => (string?)x["Id"] == id?.ToString())?.Remove();
        }

        private object? Invoke(string identifier, object?[] a)
        {
            switch (identifier)
            {
                case "firebaseGetUid":
                    return UserId;
                case "firebaseLogout":
                    UserId = null;
                    return null;
                case "firebasePushNewCharacter":
                    {
                        string id = "character" + _NextId++;
                        Characters(a[1])[id] = JObject.Parse(a[0]!.ToString()!);
                        return id;
                    }
                case "firebaseUpdateCharacter":
                    Characters(a[2])[a[0]!.ToString()!] = JObject.Parse(a[1]!.ToString()!);
                    return a[0];
                case "firebaseGetCharacterPreviews":
                    return Characters(a[0]).Select(x => new[] { x.Key, (string?)x.Value["FullName"] ?? "" }).ToArray();
                case "firebaseGetCharacter":
                    return Character(a[0], a[1])?.ToString(Formatting.None);
                case "firebaseUpdateField":
                    Merge(Character(a[0], a[2]), a[1]);
                    return null;
                case "firebaseUpdateSkillField":
                    Merge(Element(Character(a[0], a[4]), "Skills", x => (string?)x["Name"] == (string?)a[1] && (string?)x["Specialisation"] == (string?)a[2]), a[3]);
                    return null;
                case "firebaseUpdateTalentField":
                    Merge(Element(Character(a[0], a[3]), "Talents", x => (string?)x["Name"] == (string?)a[1]), a[2]);
                    return null;
                case "firebaseUpdateTrappingField":
                    Merge(Element(Character(a[0], a[3]), "Trappings", x => (string?)x["Id"] == (string?)a[1]), a[2]);
                    return null;
                case "firebaseUpdateCharacteristicField":
                    Merge(Element(Character(a[0], a[3]), "Characteristics", x => (string?)x["ShortName"] == (string?)a[1]), a[2]);
                    return null;
                case "firebaseUpdateCareerField":
                    Merge(Element(Character(a[0], a[3]), "CareerPath", x => (int?)x["index"] == Convert.ToInt32(a[1])), a[2]);
                    return null;
                case "firebaseUpdateEffect":
                    {
                        var effect = JObject.Parse(a[1]!.ToString()!);
                        Element(Character(a[0], a[2]), "Effects", x => (string?)x["Id"] == (string?)effect["Id"])?.Replace(effect);
                        return null;
                    }
                case "firebaseAddSkill":
                    Append(Character(a[0], a[2]), "Skills", a[1]);
                    return null;
                case "firebaseAddTrapping":
                    Append(Character(a[0], a[2]), "Trappings", a[1]);
                    return null;
                case "firebaseAddTalent":
                    Append(Character(a[0], a[2]), "Talents", a[1]);
                    return null;
                case "firebaseAddEffect":
                    Append(Character(a[0], a[2]), "Effects", a[1]);
                    return null;
                case "firebaseAddMemorizedSpell":
                    Append(Character(a[0], a[2]), "MemorizedSpells", a[1]);
                    return null;
                case "firebaseAddManifestedPrayer":
                    Append(Character(a[0], a[2]), "ManifestedPrayers", a[1]);
                    return null;
                case "firebaseAddCareer":
                    Append(Character(a[0], a[3]), "CareerPath", a[2]);
                    return null;
                case "firebaseRemoveEffect":
                    Remove(Character(a[0], a[2]), "Effects", a[1]);
                    return null;
                case "firebaseRemoveTrapping":
                    Remove(Character(a[0], a[2]), "Trappings", a[1]);
                    return null;
                default:
                    // An unknown function name throws InvalidOperationException here, whereas
                    // Blazor's JSRuntime reports a function that JavaScript cannot find as a
                    // JSException.
                    throw new InvalidOperationException(identifier + " is not a function of the app");
            }
        }
    }
}
