/*
 * Drives the library end to end: builds a random character, initializes FirebaseHandler and pushes
 * the character, keeping the Id it returns. It then renames the character, adds 2 gold, adds and
 * equips a sword and force-advances a skill. Finally it lists the previews and loads the character
 * back by that Id to print it.
 */
using WFRP_Backend;
using WFRP_Backend.Stubs;

// Build a character, save it through the Firebase stand-in, change it and load it back.
var character = CharacterCreator.BuildRandom("example-user", 7);
FirebaseHandler.Initialize(new FirebaseJSRuntime("example-user"));
character.Id = await FirebaseHandler.PushCharacter(character);
// First throws InvalidOperationException when no skill has an advance; the chosen skill is reused
// in the final print.
var skill = character.Skills.First(x => x.Advancements > 0);
Console.WriteLine($"Saved {character.FullName} as {character.Id}: {character.Gold} GC {character.Silver}/{character.Copper}, {skill} {skill.Advancements.Value} advances, {character.Trappings.Count} trappings");

character.Name = "Hilde";
character.Gold += 2;
var sword = Trapping.Lookup(character, "Sword")!;
sword.AddToCharacter();
sword.Equip();
skill.ForceAdvance();

foreach (var row in (await FirebaseHandler.GetCharacterPreviews())!)
    Console.WriteLine("Preview: " + string.Join(" | ", row));

var loaded = (await FirebaseHandler.GetUserCharacter(character.Id))!;
Console.WriteLine($"Loaded {loaded.FullName}: {loaded.Species.SpeciesName}, {loaded.Career.LevelNames[loaded.Career.Level]} ({loaded.Career.MainName})");
Console.WriteLine($"Money: {loaded.Gold} GC {loaded.Silver}/{loaded.Copper}");
Console.WriteLine("Characteristics: " + string.Join(", ", loaded.Characteristics.Select(x => $"{x.ShortName} {x.CurrentValue}")));
// loaded is a separate object, so the skill is found again on it by name and specialisation rather
// than read from skill.
Console.WriteLine($"Skill: {skill} {loaded.GetSkill(skill.Name, skill.Specialisation).Advancements.Value} advances");
Console.WriteLine("Trappings: " + string.Join(", ", loaded.Trappings.Select(x => x.Name + (x.Equiped ? " (equipped)" : ""))));
Console.WriteLine($"Wounds {loaded.Wounds}/{loaded.MaxWounds}");
