/*
 * Holds one layer constraint: a kind code read by b(), a reference object from c(), a distance
 * from d(), a weight from a(), and a span that KjL6 keeps at 1 or more.
 */
namespace qAP9
{
    internal class kq0M : kq0X
    {
        private object reference;
        private int distance;
        private sbyte kind;
        private int weight;

        public virtual int a()
        {
            return this.weight;
        }

        public virtual int YjL0()
        {
            return this.span;
        }

        /// <summary>
        /// Values below 1, zero and negatives included, become 1; e.g. KjL6(0) and KjL6(-3) both
        /// leave span at 1.
        /// </summary>
        public virtual void KjL6(int value)
        {
            if (value < 1)
            {
                this.span = 1;
            }
            else
            {
                this.span = value;
            }
        }

        public virtual sbyte b()
        {
            return this.kind;
        }

        /// <summary>
        /// The three-argument form sets weight to 0.
        /// </summary>
        public kq0M(sbyte kind, object reference, int distance) : this(kind, reference, distance, 0)
        {
        }

        private int span = 1;

        public kq0M(sbyte kind, object reference, int distance, int weight)
        {
            this.reference = reference;
            this.distance = distance;
            this.kind = kind;
            this.weight = weight;
        }

        public virtual object c()
        {
            return this.reference;
        }

        public virtual int d()
        {
            return this.distance;
        }
    }
}
