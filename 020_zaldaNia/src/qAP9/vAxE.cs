using System;

namespace qAP9
{
    public class vAxE : Bhm5, pAuO
    {
        internal readonly double BAxN;
        internal readonly double cAx7;
        [CanBeNull]
        private fhpl location;

        public vAxE() : base(0.0, 0.0) => BAxN = cAx7 = 0.0;

        public vAxE([NotNull] fhpl pos, [NotNull] Bhm5 size) : base(size.EhmX, size.rhmJ)
        {
            BAxN = pos.rhp3;
            cAx7 = pos.LhpO;
            location = pos;
        }

        public vAxE(double x, double y, double width, double height) : base(width, height)
        {
            BAxN = x;
            cAx7 = y;
        }

        public virtual double bjNm([NotNull] vAxE other) => a(BAxN, cAx7, EhmX, rhmJ, other.BAxN, other.cAx7, other.EhmX, other.rhmJ, true);

        public virtual double GjNp([NotNull] vAxE other) => a(BAxN, cAx7, EhmX, rhmJ, other.BAxN, other.cAx7, other.EhmX, other.rhmJ, false);

        internal static double a(double x1, double y1, double width1, double height1, double x2, double y2, double width2, double height2, bool manhattan)
        {
            if (Overlaps(x1, y1, width1, height1, x2, y2, width2, height2))
            {
                return 0.0;
            }
            double verticalGap = Gap(false, x1, y1, width1, height1, x2, y2, width2, height2);
            double horizontalGap = Gap(true, x1, y1, width1, height1, x2, y2, width2, height2);
            if (manhattan)
            {
                return Math.Abs(verticalGap) + Math.Abs(horizontalGap);
            }
            return Math.Sqrt(verticalGap*verticalGap + horizontalGap*horizontalGap);
        }

        private static double Gap(bool horizontal, double x1, double y1, double width1, double height1, double x2, double y2, double width2, double height2)
        {
            double min1 = horizontal ? x1 : y1;
            double max1 = horizontal ? x1 + width1 : y1 + height1;
            double min2 = horizontal ? x2 : y2;
            double max2 = horizontal ? x2 + width2 : y2 + height2;
            if (max2 < min1)
            {
                return max2 - min1;
            }
            if (max1 < min2)
            {
                return min2 - max1;
            }
            return 0.0;
        }

        /// <summary>
        /// The x-coordinate of this <see cref="vAxE"/>.
        /// </summary>
        /// <returns>the x-coordinate of this <see cref="vAxE"/>.</returns>
        public double X => BAxN;

        /// <summary>
        /// The y-coordinate of this <see cref="vAxE"/>.
        /// </summary>
        /// <returns>the y-coordinate of this <see cref="vAxE"/>.</returns>
        public double Y => cAx7;

        /// <summary>
        /// The upper left corner of this <see cref="vAxE"/>.
        /// </summary>
        /// <returns>the upper left corner of this <see cref="vAxE"/>.</returns>
        [NotNull]
        public fhpl Location
        {
            get
            {
                if (location == null)
                {
                    location = new fhpl(BAxN, cAx7);
                }
                return location;
            }
        }

        [NotNull]
        public virtual vAxE Oje4 => this;

        /// <summary>
        /// Calculates whether this <see cref="vAxE"/> includes the specified point.
        /// Points on the right and bottom border are not included.
        /// </summary>
        /// <param name="x"> the x-coordinate of the point.</param>
        /// <param name="y"> the y-coordinate of the point.</param>
        public virtual bool SjbO(double x, double y) => fAxe(BAxN, cAx7, EhmX, rhmJ, x, y, false);

        /// <summary>
        /// Calculates whether the specified box includes the specified point.
        /// Points on the right and bottom border are only included if <paramref name="inclusive"/> is set.
        /// </summary>
        public static bool fAxe(double x, double y, double width, double height, double px, double py, bool inclusive = false)
        {
            if (inclusive ? px >= x && px - x <= width && py >= y && py - y <= height : px >= x && px - x < width && py >= y && py - y < height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculates whether this <see cref="vAxE"/> includes the given point.
        /// </summary>
        /// <param name="p"> the point.</param>
        public virtual bool SjbO([NotNull] fhpl p) => SjbO(p.rhp3, p.LhpO);

        /// <summary>
        /// Calculates whether this <see cref="vAxE"/> surrounds the given rectangle.
        /// </summary>
        /// <param name="p"> the bounds of the rectangle.</param>
        public virtual bool SjbO([NotNull] vAxE p) => SjbO(p.BAxN, p.cAx7, p.EhmX, p.rhmJ);

        /// <summary>
        /// Calculates whether this <see cref="vAxE"/> includes both the top left and the
        /// bottom right corner of the specified rectangle.
        /// </summary>
        public virtual bool SjbO(double x, double y, double width, double height) => SjbO(x, y) && SjbO(x + width, y + height);

        /// <summary>
        /// Determines whether the specified rectangles overlap.
        /// </summary>
        /// <param name="r1">the first rectangle</param>
        /// <param name="r2">the second rectangle</param>
        /// <returns>true if r1 and r2 overlap</returns>
        public static bool jAx2([NotNull] vAxE r1, [NotNull] vAxE r2) => Overlaps(r1.BAxN, r1.cAx7, r1.EhmX, r1.rhmJ, r2.BAxN, r2.cAx7, r2.EhmX, r2.rhmJ);

        private static bool Overlaps(double x1, double y1, double width1, double height1, double x2, double y2, double width2, double height2)
        {
            return x1 + width1 > x2 && y1 + height1 > y2 && x1 < x2 + width2 && y1 < y2 + height2;
        }

        [NotNull]
        public override string ToString() => "[" + BAxN + "," + cAx7 + "," + EhmX + "," + rhmJ + "]";

        public override int GetHashCode()
        {
            long bits = gqw7.f(BAxN) >> 1 ^ gqw7.f(cAx7);
            return base.GetHashCode() << 1 ^ (int)(bits ^ bits >> 32);
        }

        /// <summary>
        /// Determines whether the specified obj is an instance of <see cref="vAxE"/> with equal bounds.
        /// </summary>
        public override bool Equals([CanBeNull] object o)
        {
            if ((object)this == o)
            {
                return true;
            }

            if (o is vAxE r)
            {
                if (r.BAxN == BAxN && r.cAx7 == cAx7 && r.EhmX == EhmX && r.rhmJ == rhmJ)
                {
                    return true;
                }
            }

            return false;
        }

        public override int CompareTo([NotNull] object o)
        {
            vAxE other = (vAxE)o;
            if (BAxN < other.BAxN)
            {
                return -1;
            }
            if (BAxN > other.BAxN)
            {
                return 1;
            }
            if (cAx7 < other.cAx7)
            {
                return -1;
            }
            if (cAx7 > other.cAx7)
            {
                return 1;
            }
            return base.CompareTo(o);
        }
    }
}
