namespace WFRP_Backend
{
    public static class Tester
    {
        /// <summary>
        /// Builds a sample character, prints it as indented JSON and reads it back, so a change
        /// that breaks the round trip throws here.
        /// </summary>
        public static void Test()
        {
            var character = new Character();
            Species.HumanReiklander(character).AddToCharacter();

            string json = System.Text.Json.JsonSerializer.Serialize(character, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true, WriteIndented = true});
            Console.WriteLine(json);
            // The deserialized result is discarded; this call only checks that the JSON produced
            // above can be read back into a Character.
            System.Text.Json.JsonSerializer.Deserialize<Character>(json, new System.Text.Json.JsonSerializerOptions() { IncludeFields = true, WriteIndented = true});
        }
    }
}
