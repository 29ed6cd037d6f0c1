/*
 * Tests saving and loading through the static FirebaseHandler, backed by the stub
 * FirebaseJSRuntime. A character changed after its first push must reload identical to the live
 * one. Unknown or other-user IDs must load as null, previews must list the user's characters, and
 * logout must clear the user ID. A logging runtime shows that building the basic skills of a saved
 * character makes no script calls.
 */
using Microsoft.JSInterop;
using Newtonsoft.Json;
using WFRP_Backend;
using WFRP_Backend.Stubs;

namespace WFRP_Backend.Tests
{
    /// <summary>
    /// FirebaseHandler is static, so every test that initializes it stays in this one class.
    /// </summary>
    public class SavingTests
    {
        [Fact]
        public async Task AReloadedCharacterCarriesEveryChangeMadeAfterSaving()
        {
            var character = CharacterCreator.BuildRandom("u", 11);
            // Initialize must come before any push; PushCharacter returns the ID that later loads
            // use.
            FirebaseHandler.Initialize(new FirebaseJSRuntime("u"));
            character.Id = await FirebaseHandler.PushCharacter(character);

            character.Name = "Hilde";
            character.NameSuffix = " the Bold";
            character.Gold += 20;
            character.AddXP(1000);
            var trappings = Trapping.GetAllTrappingsLocal(character).ToList();
            var coat = trappings.First(x => x.Name == "Mail Coat");
            var backpack = trappings.First(x => x.Name == "Backpack");
            var knife = trappings.First(x => x.Name == "Knife");
            new[] { coat, backpack, knife }.ForEach(x => x.AddToCharacter());
            coat.Equip();
            character.MoveTrappings(knife, backpack);
            character.Trappings.First(x => x.Name == "Pouch").RemoveFromCharacter();
            character.Skills.First(x => x.Advancements > 0).Advance();
            character.Characteristics[0].ForceAdvance();
            Talent.Lookup(character, "Luck")[0].ForceAddToCharacter();
            character.Talents[0].ForceAddToCharacter();
            character.Career.ForceAdvance();
            Career.Lookup(character, "Thief").ForceAddToCharacter();
            Skill.Lookup(character, "Pick Lock")[0].ForceAddToCharacter();
            Spell.Lookup(character, "Dart")[0].ForceAddToCharacter();
            Prayer.Lookup(character, "Blessing of Battle")[0].ForceAddToCharacter();
            character.ModifyEffects((all, e) => { if (e.Source != "Luck") return false; e.Modifier = 2; return true; });

            // Nothing is pushed again after the changes, yet the loaded copy must still match
            // every one of them.
            var loaded = await FirebaseHandler.GetUserCharacter(character.Id);

            Assert.Equal(JsonConvert.SerializeObject(character), JsonConvert.SerializeObject(loaded));
            // FullName joins Name and NameSuffix; BodyAP of 2 comes from the equipped Mail Coat.
            Assert.Equal(("Hilde the Bold", "Thief", 2), (loaded.FullName, loaded.Career.MainName, loaded.BodyAP));
            // The one preview pairs the character's ID with its full name.
            Assert.Equal(new[] { character.Id, "Hilde the Bold" }, Assert.Single(await FirebaseHandler.GetCharacterPreviews()));
        }

        [Fact]
        public async Task UnknownIdsLoadAsNullAndLogoutSignsOut()
        {
            FirebaseHandler.Initialize(new FirebaseJSRuntime("u"));
            var character = Make.Character();
            await FirebaseHandler.PushNewCharacter(JsonConvert.SerializeObject(character));
            // The second argument saves the character under the user "other".
            character.Id = await FirebaseHandler.PushCharacter(character, "other");

            Assert.Null(await FirebaseHandler.GetUserCharacter("missing"));
            // A character saved under "other" is not found when loading for the default user.
            Assert.Null(await FirebaseHandler.GetUserCharacter(character.Id));
            Assert.NotNull(await FirebaseHandler.GetUserCharacter(character.Id, "other"));
            // The default user's previews list only the character pushed as new JSON.
            Assert.Single(await FirebaseHandler.GetCharacterPreviews());

            character.Name = "Saved";
            // Pushing a character that already has an ID keeps that ID and overwrites the stored
            // copy.
            Assert.Equal(character.Id, await FirebaseHandler.PushCharacter(character, "other"));
            Assert.Equal("Saved", (await FirebaseHandler.GetUserCharacter(character.Id, "other")).Name);

            Assert.Equal("u", await FirebaseHandler.GetUid());
            FirebaseHandler.Logout();
            Assert.Null(await FirebaseHandler.GetUid());
        }

        [Fact]
        public void BuildingTheBasicSkillsOfASavedCharacterSendsNothing()
        {
            var calls = new CallLog();
            FirebaseHandler.Initialize(calls);
            var character = Make.Character();
            character.Id = "saved";
            // Calls made while setting up are cleared, so only calls from building the basic
            // skills are counted.
            calls.Names.Clear();

            Skill.GetAllBasicSkillsLocal(character);
            Assert.Empty(calls.Names);
        }

        /// <summary>
        /// Answers every call with nothing and keeps the names of the functions called.
        /// </summary>
        private class CallLog : IJSRuntime
        {
            /// <summary>
            /// Collects each called function's identifier, in order.
            /// </summary>
            public List<string> Names { get; } = new();
            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args)
            {
                Names.Add(identifier);
                // Records the identifier, then answers with the default of TValue, which is null
                // for reference types.
                return ValueTask.FromResult(default(TValue)!);
            }
            public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
            {
                // The cancellable overload records and answers the same way, ignoring the token.
                return InvokeAsync<TValue>(identifier, args);
            }
        }
    }
}
