/*
 * Rounds doubles down, up or to nearest at a chosen decimal place; floor and ceiling scale by a
 * tabled power of ten, round to whole, then scale back.
 */
using System;

namespace Algorithms
{
    internal static class DecimalRounding
    {
        /// <summary>
        /// Only decimals 0 to 6 index this table; others throw IndexOutOfRangeException.
        /// </summary>
        private static readonly int[] PowersOfTen = {1, 10, 100, 1000, 10000, 100000, 1000000};

        public static double FloorToDecimals(double value, int decimals)
        {
            // With 2.347 and 2 decimals: 234.7 floors to 234, giving 2.34; with -2.347 it gives
            // -2.35.
            return Math.Floor(value*(double) PowersOfTen[decimals])/(double) PowersOfTen[decimals];
        }

        public static double CeilingToDecimals(double value, int decimals)
        {
            return Math.Ceiling(value*(double) PowersOfTen[decimals])/(double) PowersOfTen[decimals];
        }

        public static double RoundToDecimals(double value, int decimals)
        {
            // Math.Round rounds midpoints to even by default and accepts decimals 0 to 15 without
            // using the table.
            return Math.Round(value, decimals);
        }
    }
}
