/*
 * Builds a Character, calls AddToCharacter on the species object returned for it, prints the
 * indented JSON and deserializes it back, discarding the result.
 */
namespace WFRP_Backend
{
    public static class Tester
    {
        public static void Test()
        {
            var character = new Character("Tester");
            Species.HumanReiklander(character).AddToCharacter();

            string json = Newtonsoft.Json.JsonConvert.SerializeObject(character, Newtonsoft.Json.Formatting.Indented);
            Console.WriteLine(json);
            Newtonsoft.Json.JsonConvert.DeserializeObject<Character>(json);
        }
    }
}
