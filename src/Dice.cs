namespace WFRP_Backend
{
    public static class Dice
    {
        /// <summary>
        /// The sum of count ten-sided dice, each 1 to 10.
        /// </summary>
        public static int RollD10(int count, Random rnd)
        {
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += rnd.Next(1, 11);
            }
            return sum;
        }
    }
}
