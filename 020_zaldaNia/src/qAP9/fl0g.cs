/*
 * A mutable two-dimensional point whose two fields are read through X and Y and changed only by
 * Hje1 or the NjDB setter. Static and instance helpers compute plain and squared Euclidean
 * distances, and equality and hashing both use the exact coordinate values.
 */
using System;

namespace qAP9
{
    public class fl0g : ICloneable
    {
        internal double jl0o;
        internal double tl0W;
        public fl0g()
        {
        }
        public fl0g(double b, double c)
        {
            jl0o = b;
            tl0W = c;
        }
        public virtual void Hje1(double b, double c)
        {
            jl0o = b;
            tl0W = c;
        }
        /// <summary>
        /// Copies the given point's coordinates into this point; the given point itself is not
        /// kept.
        /// </summary>
        [NotNull]
        public virtual fl0g NjDB
        {
            set
            {
                Hje1(value.X, value.Y);
            }
        }
        [NotNull]
        public override string ToString()
        {
            return GetType().FullName + "[x=" + X + ",y=" + Y + "]";
        }
        /// <summary>
        /// Squared distance without a square root, e.g. (0,0) to (3,4) gives 25.
        /// </summary>
        public static double Rl05(double b, double c, double d, double e)
        {
            double dx = b - d;
            double dy = c - e;
            return dx * dx + dy * dy;
        }
        public static double Distance(double x1, double y1, double x2, double y2)
        {
            double dx = x1 - x2;
            double dy = y1 - y2;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }
        public virtual double uYHo(double b, double c)
        {
            return Rl05(X, Y, b, c);
        }
        public virtual double uYHo([NotNull] fl0g p)
        {
            return uYHo(p.X, p.Y);
        }
        public virtual double Distance(double px, double py)
        {
            return Distance(X, Y, px, py);
        }
        public virtual double Distance([NotNull] fl0g p)
        {
            return this.Distance(p.X, p.Y);
        }
        /// <summary>
        /// Combines the folded bit patterns of both coordinates as 37·a(X) + a(Y).
        /// </summary>
        public override int GetHashCode()
        {
            return 37 * a(X) + a(Y);
        }
        /// <summary>
        /// Any fl0g, including a subclass, is equal when X and Y compare equal with ==, so a NaN
        /// coordinate never matches.
        /// </summary>
        public override bool Equals([CanBeNull] object obj)
        {
            if (obj == (object)this) {
                return true;
            }
            if (!(obj is fl0g)) {
                return false;
            }
            fl0g other = (fl0g)obj;
            if (other.X != X) {
                return false;
            }
            return other.Y == Y;
        }
        public virtual double X
        {
            get
            {
                return jl0o;
            }
        }
        public virtual double Y
        {
            get
            {
                return tl0W;
            }
        }
        /// <summary>
        /// Returns a plain fl0g with the same coordinates, even when called on a subclass.
        /// </summary>
        [NotNull]
        public virtual object Clone()
        {
            return new fl0g(X, Y);
        }
        /// <summary>
        /// Folds the 64-bit value from gqw7.f into an int by XOR-ing its upper 32 bits onto the
        /// lower 32.
        /// </summary>
        internal static int a(double A_0)
        {
            long bits = gqw7.f(A_0);
            return (int)(bits ^ (long)((ulong)bits >> 32));
        }
    }
}
