namespace WFRP_Backend
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// ForEach for arrays and other sequences, as List has it.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
