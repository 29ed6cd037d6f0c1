/*
 * Connects the C# code to JavaScript functions that read and write character data in Firebase,
 * through the IJSRuntime passed to Initialize. Until Initialize runs, Ready stays false and every
 * method returns null or does nothing. Methods with an optional uuid fetch it through GetUid when
 * it is null. They then serialise their payload with Json.NET and pass the character id, a key for
 * the item and the JSON to a named JS function. Field updates put the new value inside the path
 * string by replacing a placeholder.
 */
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace WFRP_Backend
{
    public static class FirebaseHandler
    {
        /// <summary>
        /// Placeholder inside a path argument. The field-update methods replace it with the JSON
        /// form of the new value, so the value travels inside the path.
        /// </summary>
        public const string ReplacedString = "<FirebaseReplace>";

        /// <summary>
        /// Set once by Initialize and never cleared. Every method checks it before touching JS,
        /// which is null until then.
        /// </summary>
        public static bool Ready { get; private set; } = false;
        public static int NumOfChanges { get; set; }= 10;


        private static IJSRuntime JS { get; set; }

        public static void Initialize(IJSRuntime jsInvoker)
        {
            JS = jsInvoker;
            Ready = true;
        }

        /// <summary>
        /// Asks the JS side for the current user id. The other methods call this whenever their
        /// uuid argument is null.
        /// </summary>
        public static async Task<string> GetUid()
        {
            if (!Ready)
                return null;
            return await JS.InvokeAsync<string>("firebaseGetUid");
        }


        /// <summary>
        /// Async void, so callers cannot await the logout or catch its exceptions. The same holds
        /// for every update, add and remove method below.
        /// </summary>
        public static async void Logout()
        {
            if (!Ready)
                return;

             await JS.InvokeVoidAsync("firebaseLogout");
        }

        /// <summary>
        /// Chooses create or update by cha.Id. A null Id creates a new record and returns the id
        /// the JS side reports. Otherwise the stored record is overwritten and the existing Id is
        /// returned, ignoring the JS result.
        /// </summary>
        public static async Task<string> PushCharacter(Character cha, string uuid = null)
        {
            if (!Ready)
                return null;
            if (uuid == null)
                uuid = await GetUid();
            
            // Indented JSON here, while the other methods send compact JSON.
            string str = JsonConvert.SerializeObject(cha, Formatting.Indented);
            if(cha.Id == null)
                return await JS.InvokeAsync<string>("firebasePushNewCharacter", str, uuid);
            else
            {
                await JS.InvokeAsync<string>("firebaseUpdateCharacter", cha.Id, str, uuid);
                return cha.Id;
            }
        }


        /// <summary>
        /// Takes character JSON that is already serialised and creates a new record, discarding the
        /// id the JS call returns.
        /// </summary>
        public static async Task PushNewCharacter(string str, string uuid = null)
        {
            if (!Ready)
                return;
            if (uuid == null)
                uuid = await GetUid();
            await JS.InvokeAsync<string>("firebasePushNewCharacter", str, uuid);
        }
        
        /// <summary>
        /// Returns the jagged string array exactly as the JS function produces it, or null when not
        /// initialised.
        /// </summary>
        public static async Task<string[][]> GetCharacterPreviews(string uuid = null)
        {
            if (!Ready)
                return null;
            if(uuid == null)    
                uuid = await GetUid();
            return await JS.InvokeAsync<string[][]>("firebaseGetCharacterPreviews", uuid);
        }

        public static async Task<Character> GetUserCharacter(string cid, string uuid = null)
        {
            if (!Ready)
                return null;
            if (uuid == null)
                uuid = await GetUid();
            string str = await JS.InvokeAsync<string>("firebaseGetCharacter",cid, uuid);
            // A null or empty reply is treated as no stored character for cid.
            if (string.IsNullOrEmpty(str))
            {
                Console.WriteLine(cid + " does not exist");
                return null;
            }
            else
            {
                try
                {
                    var ret = Newtonsoft.Json.JsonConvert.DeserializeObject<Character>(str);
                    // Setup runs on the fresh object before Id is assigned. Id is then set to cid,
                    // whatever the JSON held.
                    ret.PropagateMyself();
                    ret.SetupListners();
                    ret.Id = cid;
                    return ret;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                return null;
                }
            }
        }

        /// <summary>
        /// A blank characterId drops the change without notice, as happens for a character whose Id
        /// is still null because it was never pushed. Example: path "a/&lt;FirebaseReplace&gt;"
        /// with obj 3 is sent as "a/3", and with obj "x" as "a/\"x\"", because strings serialise
        /// with quotes.
        /// </summary>
        public static async void UpdateField(string characterId, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseUpdateField", characterId, path.Replace(ReplacedString,JsonConvert.SerializeObject(obj)), uuid);
        }

        public static async void UpdateSkillField(string characterId, Skill sk, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Identifies the skill by Name and Specialisation rather than by an id.
            await JS.InvokeVoidAsync("firebaseUpdateSkillField", characterId, sk.Name, sk.Specialisation, path.Replace(ReplacedString, JsonConvert.SerializeObject(obj)), uuid);
        }
        public static async void AddSkill(string characterId, Skill skill, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Sends the whole skill as compact JSON. The trapping, talent, effect, spell and
            // prayer add methods follow the same shape.
            await JS.InvokeVoidAsync("firebaseAddSkill", characterId, JsonConvert.SerializeObject(skill), uuid);
        }
        
        public static async void AddTrapping(string characterId, Trapping trapping, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddTrapping", characterId, JsonConvert.SerializeObject(trapping), uuid);
        }
        
        public static async void UpdateTalentField(string characterId, Talent talent, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Talents are identified by Name alone.
            await JS.InvokeVoidAsync("firebaseUpdateTalentField", characterId, talent.Name, path.Replace(ReplacedString, JsonConvert.SerializeObject(obj)), uuid);
        }

        public static async void UpdateTrappingField(string characterId, Trapping trapping, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            string val = path.Replace(ReplacedString, JsonConvert.SerializeObject(obj));
            // Trappings are identified by their Id, both here and in RemoveTrapping.
            await JS.InvokeVoidAsync("firebaseUpdateTrappingField", characterId, trapping.Id, val, uuid);
        }


        internal static async void AddTalent(string characterId, Talent Talent, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddTalent", characterId, JsonConvert.SerializeObject(Talent), uuid);
        }



        public static async void UpdateEffect(string characterId,Effect effect, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Sends the whole effect as JSON rather than a single field.
            await JS.InvokeVoidAsync("firebaseUpdateEffect", characterId, JsonConvert.SerializeObject(effect), uuid);
        }

        internal static async void AddEffect(string characterId, Effect effect, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddEffect", characterId, JsonConvert.SerializeObject(effect), uuid);
        }
        public static async void RemoveEffect(string characterId, Effect effect, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Removal passes only the effect's Id, not its JSON.
            await JS.InvokeVoidAsync("firebaseRemoveEffect", characterId, effect.Id, uuid);
        }
        public static async void RemoveTrapping(string characterId, Trapping trap, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseRemoveTrapping", characterId, trap.Id, uuid);
        }

        internal static async void UpdateCharacteristicField(string characterId, string name, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // The characteristic is addressed by the name string supplied by the caller.
            await JS.InvokeVoidAsync("firebaseUpdateCharacteristicField", characterId, name, path.Replace(ReplacedString, JsonConvert.SerializeObject(obj)), uuid);
        }


        internal static async void AddMemorizedSpell(string characterId, Spell spl, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddMemorizedSpell", characterId, JsonConvert.SerializeObject(spl), uuid);
        }

        internal static async void UpdateCareerField(string characterId, Career c, string path, object obj, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            // Careers are addressed by their index field, both when a field is updated and when a
            // career is added.
            await JS.InvokeVoidAsync("firebaseUpdateCareerField", characterId, c.index, path.Replace(ReplacedString, JsonConvert.SerializeObject(obj)), uuid);
        }

        internal static async void AddCareer(string characterId, Career c, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddCareer", characterId, c.index, JsonConvert.SerializeObject(c), uuid);
        }



        internal static async void AddManifestedPrayers(string characterId, Prayer prayer, string uuid = null)
        {
            if (string.IsNullOrWhiteSpace(characterId) || !Ready)
                return;
            if (uuid == null) uuid = await GetUid();
            await JS.InvokeVoidAsync("firebaseAddManifestedPrayer", characterId, JsonConvert.SerializeObject(prayer), uuid);
        }
    }
}
