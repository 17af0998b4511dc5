/*
 * An immutable 2D point of doubles that supplies distances, arithmetic that returns new instances,
 * exact-value equality and ordering by x, then y.
 */
namespace zaldaNia.Algorithms.Geometry {
    public sealed class PointD : System.IComparable {
        internal readonly double x;
        internal readonly double y;
        public PointD() {
            x = 0d;
            y = 0d;
        }
        public PointD(double x, double y) {
            this.x = x;
            this.y = y;
        }
        public double X {
            get {
                return x;
            }
        }
        public double Y {
            get {
                return y;
            }
        }
        /// <summary>
        /// Reuses the parameters as the offset from this point before taking the Euclidean length.
        /// </summary>
        public double DistanceTo(double otherX, double otherY) {
            otherX -= x;
            otherY -= y;
            return System.Math.Sqrt(otherX * otherX + otherY * otherY);
        }
        public double DistanceTo([NotNull] PointD p) {
            double dx = x - p.x;
            double dy = y - p.y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }
        public static double Distance([NotNull] PointD p1, [NotNull] PointD p2) {
            return System.Math.Sqrt((p1.x - p2.x) * (p1.x - p2.x) + (p1.y - p2.y) * (p1.y - p2.y));
        }
        public static double Distance(double x1, double y1, double x2, double y2) {
            x1 -= x2;
            y1 -= y2;
            return System.Math.Sqrt(x1 * x1 + y1 * y1);
        }
        [NotNull]
        public static PointD Add([NotNull] PointD p1, [NotNull] PointD p2) {
            return new PointD(p1.x + p2.x, p1.y + p2.y);
        }
        [NotNull]
        public static PointD Subtract([NotNull] PointD p1, [NotNull] PointD p2) {
            return new PointD(p1.x - p2.x, p1.y - p2.y);
        }
        [NotNull]
        public static PointD Midpoint([NotNull] PointD p1, [NotNull] PointD p2) {
            return new PointD((p1.x + p2.x) / 2d, (p1.y + p2.y) / 2d);
        }
        /// <summary>
        /// Returns a new point with x and y exchanged.
        /// </summary>
        [NotNull]
        public static PointD Swap([NotNull] PointD p) {
            return new PointD(p.y, p.x);
        }
        [NotNull]
        public PointD GetTranslated(double dx, double dy) {
            return new PointD(x + dx, y + dy);
        }
        /// <summary>
        /// Compares coordinates with ==, so a NaN coordinate never matches and 0.0 equals -0.0.
        /// </summary>
        public override bool Equals([CanBeNull] object o) {
            if ((object)this == o) {
                return true;
            }
            if (!(o is PointD)) {
                return false;
            }
            PointD other = (PointD)o;
            if (other.x != x) {
                return false;
            }
            return other.y == y;
        }
        public override int GetHashCode() {
            // Shifts x's bit pattern left one bit before XOR with y's, so (a,b) and (b,a) usually
            // hash differently. The upper and lower halves are then folded together.
            long bits = BitConversion.DoubleToLongBits(x) << 1 ^ BitConversion.DoubleToLongBits(y);
            return (int)(bits >> 32 ^ bits);
        }
        [NotNull]
        public override string ToString() {
            return "X: " + x.ToString() + " Y: " + y.ToString();
        }
        /// <summary>
        /// Lexicographic: x decides first, then y, so (1,5) sorts before (2,0). The cast throws
        /// InvalidCastException for a non-PointD argument, and NaN coordinates compare as 0.
        /// </summary>
        public int CompareTo([NotNull] object o) {
            if ((object)this == o) {
                return 0;
            }
            PointD other = (PointD)o;
            if (x < other.x) {
                return -1;
            }
            if (x > other.x) {
                return 1;
            }
            if (y < other.y) {
                return -1;
            }
            if (y > other.y) {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// The fields are readonly, so this shared instance cannot be altered.
        /// </summary>
        [NotNull]
        public static readonly PointD Origin = new PointD(0d, 0d);
    }
}
