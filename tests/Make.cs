using WFRP_Backend;

// Tests share FirebaseHandler's static state and the console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WFRP_Backend.Tests
{
    /// <summary>
    /// A fresh character of a species and a career, as the creator's first stages make it.
    /// </summary>
    public static class Make
    {
        public static Character Character(string career = "Soldier", int xp = 0)
        {
            var character = new Character("tester");
            Species.HumanReiklander(character).ForceAddToCharacter();
            Career.Lookup(character, career).ForceAddToCharacter();
            character.AddXP(xp);
            return character;
        }
    }
}
