/*
 * Holds mutable iteration state: two indices starting at -1, an energy value, a convergence flag
 * and a five-slot ring buffer that keeps a running sum of the latest sample weights.
 */
namespace qAP9
{
    using DldW;
    using System;
    using System.Runtime.CompilerServices;

    internal class LayoutIterationState
    {
        internal LayoutIterationState.MovingWindow History;
        internal bool Converged;
        internal double Energy;
        internal Tlxt Data;
        internal double Threshold;
        internal SlidingWindow Context;
        internal int FirstIndex;
        internal int Count;
        internal int LastIndex;

        public LayoutIterationState()
        {
            this.FirstIndex = -1;
            this.LastIndex = -1;
            this.History = new LayoutIterationState.MovingWindow(5);
            this.Data = new Tlxt();
        }

        internal class MovingWindow
        {
            internal readonly int Capacity;
            internal int Count;
            internal int Position;
            internal double Sum;
            internal double[] FirstValues;
            internal double[] SecondValues;
            internal double[] Weights;

            internal MovingWindow(int capacity)
            {
                // Starting at -1 makes the first Add advance Position to slot 0.
                this.Position = -1;
                this.Capacity = capacity;
                this.FirstValues = new double[capacity];
                this.SecondValues = new double[capacity];
                this.Weights = new double[capacity];
            }

            internal virtual bool IsFull() => 
                (this.Count == this.Capacity);

            internal virtual void Add(glxw sample)
            {
                // The new weight is added before the slot advances, and the weight being
                // overwritten is subtracted after. With capacity 5, the sixth Add lands in slot 0
                // and drops the first weight, so Sum covers only the last five.
                this.Sum += sample.Ylxz;
                this.Position = (this.Position + 1) % this.Capacity;
                if (this.IsFull())
                {
                    this.Sum -= this.Weights[this.Position];
                }
                this.FirstValues[this.Position] = sample.flgH;
                this.SecondValues[this.Position] = sample.SlgA;
                this.Weights[this.Position] = sample.Ylxz;
                // Count stops at the array length, which equals Capacity, so IsFull stays true
                // once the window has filled.
                if (this.Count < this.FirstValues.Length)
                {
                    this.Count++;
                }
            }
        }
    }
}
