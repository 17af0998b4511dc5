/*
 * Rounds doubles down, up or to nearest at a chosen number of decimal places.
 */
using System;

namespace zaldaNia.Algorithms.Util
{
    internal static class DecimalRounding
    {
        /// <summary>
        /// Indexed by decimals, so only 0 to 6 are valid, and other values throw
        /// IndexOutOfRangeException.
        /// </summary>
        private static readonly int[] PowersOfTen = new int[7]
        {
          1,
          10,
          100,
          1000,
          10000,
          100000,
          1000000
        };
        public static double FloorToDecimals(double value, int decimals)
        {
            // For example, 2.349 with 2 decimals scales to 234.9, floors to 234, and divides back
            // to 2.34.
            return Math.Floor(value * (double)DecimalRounding.PowersOfTen[decimals]) / (double)DecimalRounding.PowersOfTen[decimals];
        }
        public static double CeilingToDecimals(double value, int decimals)
        {
            return Math.Ceiling(value * (double)DecimalRounding.PowersOfTen[decimals]) / (double)DecimalRounding.PowersOfTen[decimals];
        }
        public static double RoundToDecimals(double value, int decimals)
        {
            // Uses Math.Round's default midpoint rule, which rounds halves to even.
            return Math.Round(value, decimals);
        }
    }
}
