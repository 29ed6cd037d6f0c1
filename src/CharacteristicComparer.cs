/*
 * Orders characteristics by where their short name, lowercased, appears in a fixed list, so
 * sorting follows that list's sequence.
 */
using System;
using System.Collections.Generic;
#pragma warning disable CA1416 // Validate platform compatibility
namespace WFRP_Backend
{
    public class CharacteristicComparer : IComparer<Characteristic>
    {
        static readonly List<string> order = new()
        {
            "ws",
            "bs",
            "s",
            "t",
            "i",
            "ag",
            "dex",
            "int",
            "wp",
            "fel",
        };
        public int Compare(Characteristic? x, Characteristic? y)
        {
            // A name not in the list gets -1 and sorts before every listed one.
            int a = order.IndexOf(x!.ShortName.ToLower());
            int b = order.IndexOf(y!.ShortName.ToLower());
            return a - b;
        }
    }
}
#pragma warning restore CA1416 // Validate platform compatibility
