/*
 * Keeps the most recent values in a fixed ring buffer with a running sum, so Average needs no scan
 * while Range scans the stored slots.
 */
using System;

namespace qAP9
{
    internal class SlidingWindow
    {
        private readonly double[] values;
        private int count;
        private double sum;
        /// <summary>
        /// Starts at -1 so the first Add writes slot 0; size must be at least one, or the modulo in
        /// Add throws.
        /// </summary>
        private int position = -1;

        internal SlidingWindow(int size)
        {
            this.values = new double[size];
        }

        internal virtual bool IsFull()
        {
            return this.count == this.values.Length;
        }

        /// <summary>
        /// Example with size 3: adding 1, 2 and 3 gives sum 6; adding 4 wraps to slot 0, and
        /// because the window is full the old 1 is subtracted, leaving sum 9.
        /// </summary>
        internal virtual void Add(double slope)
        {
            this.sum += slope;
            this.position = (this.position + 1) % this.values.Length;
            if (this.IsFull())
                this.sum -= this.values[this.position];
            this.values[this.position] = slope;
            if (this.count < this.values.Length)
                ++this.count;
        }

        internal virtual double Range()
        {
            double min = double.MaxValue;
            double max = double.MinValue;

            for (int i = 0; i < this.count; ++i)
            {
                double value = this.values[i];
                min = Math.Min(min, value);
                max = Math.Max(max, value);
            }
            return max - min;
        }

        internal virtual double Average()
        {
            // With count zero this is 0 / 0, which yields NaN.
            return this.sum / this.count;
        }

        internal virtual void Clear()
        {
            this.count = 0;
            this.position = -1;
            this.sum = 0.0;
        }
    }
}
