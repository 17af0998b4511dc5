using System;

namespace qAP9
{
    internal class oVKo
    {
        private readonly double[] values;
        private int count;
        private double sum;
        private int position = -1;

        internal oVKo(int size)
        {
            this.values = new double[size];
        }

        internal virtual bool a()
        {
            return this.count == this.values.Length;
        }

        internal virtual void a(double slope)
        {
            this.sum += slope;
            this.position = (this.position + 1) % this.values.Length;
            if (this.a())
                this.sum -= this.values[this.position];
            this.values[this.position] = slope;
            if (this.count < this.values.Length)
                ++this.count;
        }

        internal virtual double b()
        {
            double a = double.MaxValue;
            double b = double.MinValue;

            for (int i = 0; i < this.count; ++i)
            {
                double num1 = this.values[i];
                a = Math.Min(a, num1);
                b = Math.Max(b, num1);
            }
            return b - a;
        }

        internal virtual double c()
        {
            return this.sum / this.count;
        }

        internal virtual void d()
        {
            this.count = 0;
            this.position = -1;
            this.sum = 0.0;
        }
    }
}
