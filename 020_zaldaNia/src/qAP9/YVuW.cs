using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Exact orientation tests and comparators for points given in homogeneous coordinates.
    /// </summary>
    /// <remarks>
    /// Every test first uses double values with an error bound and falls back to
    /// exact arithmetic when the double values are not conclusive.
    /// </remarks>
    internal class YVuW : cVuL
    {
        /// <summary>
        /// Returns the shared instance.
        /// </summary>
        public static YVuW a()
        {
            return Instance;
        }

        /// <summary>
        /// Returns whether a point lies inside a closed polygon.
        /// </summary>
        /// <param name="ps">The points of the polygon in order</param>
        /// <param name="p">The point to test</param>
        /// <returns>True iff the point lies inside the polygon.</returns>
        public virtual bool Ej5L([NotNull] kVu8[] ps, [NotNull] kVu8 p)
        {
            hVu4 regionTest = new hVu4(ps, true, this);
            return regionTest.b(p) > 0;
        }

        /// <summary>
        /// Returns the x coordinate of the given point as a double value.
        /// </summary>
        /// <param name="h">The point</param>
        /// <returns>The x coordinate of the point.</returns>
        public virtual double uj5n([NotNull] kVu8 h)
        {
            return h.d() / h.f();
        }

        /// <summary>
        /// Returns the y coordinate of the given point as a double value.
        /// </summary>
        /// <param name="h">The point</param>
        /// <returns>The y coordinate of the point.</returns>
        public virtual double Tj5s([NotNull] kVu8 h)
        {
            return h.e() / h.f();
        }

        /// <summary>
        /// Returns a comparator which compares two segments by their slope.
        /// </summary>
        /// <remarks>
        /// Vertical segments are considered larger than all other segments.
        /// </remarks>
        public virtual IComparer<object> e2()
        {
            return SlopeComparator;
        }

        /// <summary>
        /// Returns a comparator which compares two points by their x coordinate and then by their y coordinate.
        /// </summary>
        public virtual IComparer<object> e3()
        {
            return XYComparator;
        }

        /// <summary>
        /// Returns a comparator which compares two points by their x coordinate.
        /// </summary>
        public virtual IComparer<object> e4()
        {
            return XComparator;
        }

        /// <summary>
        /// Returns a comparator which compares two points by their y coordinate.
        /// </summary>
        public virtual IComparer<object> e5()
        {
            return YComparator;
        }

        /// <summary>
        /// Returns the orientation of three given points.
        /// </summary>
        ///
        /// <remarks>
        /// <para>
        /// The resultant integer value for three given points a, b, and c
        /// </para>
        /// <para>
        /// <code>
        /// 0 a, b, c are collinear
        /// &lt; 0 a, b, c are clockwise
        /// &gt; 0 a, b, c are anticlockwise
        /// </code>
        /// </para>
        /// </remarks>
        /// <param name="a">The first point</param>
        /// <param name="b">The second point</param>
        /// <param name="c">The third point</param>
        /// <returns>
        /// &lt; 0 if a, b, c are clockwise, 0 if they are collinear and &gt; 0 if they are anticlockwise
        /// </returns>
        public virtual int gj5a([NotNull] kVu8 a, [NotNull] kVu8 b, [NotNull] kVu8 c)
        {
            double ax = a.d();
            double ay = a.e();
            double aw = a.f();
            double bx = b.d();
            double by = b.e();
            double bw = b.f();
            double cx = c.d();
            double cy = c.e();
            double cw = c.f();
            double aybw = ay * bw;
            double byaw = by * aw;
            double axcw = ax * cw;
            double cxaw = cx * aw;
            double axbw = ax * bw;
            double bxaw = bx * aw;
            double aycw = ay * cw;
            double cyaw = cy * aw;
            double det = (axbw - bxaw) * (aycw - cyaw) - (aybw - byaw) * (axcw - cxaw);
            aybw = Math.Abs(aybw);
            byaw = Math.Abs(byaw);
            axcw = Math.Abs(axcw);
            cxaw = Math.Abs(cxaw);
            axbw = Math.Abs(axbw);
            bxaw = Math.Abs(bxaw);
            aycw = Math.Abs(aycw);
            cyaw = Math.Abs(cyaw);
            double detSum = 40.0 * ((aybw + byaw) * (axcw + cxaw) + (axbw + bxaw) * (aycw + cyaw)) * MachineEpsilon;
            if (det > detSum)
                return 1;
            if (det < -detSum)
                return -1;
            if (detSum < 1.0)
                return 0;
            return this.a(a, b, c);
        }

        /// <summary>
        /// Returns the orientation of three given points using exact arithmetic.
        /// </summary>
        protected virtual int a([NotNull] kVu8 first, [NotNull] kVu8 second, [NotNull] kVu8 third)
        {
            qVjf ax = first.a();
            qVjf ay = first.b();
            qVjf aw = first.c();
            qVjf bx = second.a();
            qVjf by = second.b();
            qVjf bw = second.c();
            qVjf cx = third.a();
            qVjf cy = third.b();
            qVjf cw = third.c();
            qVjf bxawMinusAxbw = bx.Bj5F(aw).Mj5U(ax.Bj5F(bw));
            qVjf byawMinusAybw = by.Bj5F(aw).Mj5U(ay.Bj5F(bw));
            qVjf axcwMinusCxaw = ax.Bj5F(cw).Mj5U(cx.Bj5F(aw));
            qVjf aycwMinusCyaw = ay.Bj5F(cw).Mj5U(cy.Bj5F(aw));
            return byawMinusAybw.Bj5F(axcwMinusCxaw).Aj56(bxawMinusAxbw.Bj5F(aycwMinusCyaw));
        }

        [NotNull]
        public virtual mV3u rj5D([NotNull] kVu8 s, [NotNull] kVu8 t)
        {
            return new mV3u(s, t, this);
        }

        [NotNull]
        public virtual kVu8 fj58([NotNull] fhpl p)
        {
            return nj5I(p.rhp3, p.LhpO);
        }

        /// <summary>
        /// Creates an exact point from double coordinates which are rounded to two decimal places.
        /// </summary>
        [NotNull]
        public virtual kVu8 nj5I(double x, double y)
        {
            long[] xvalFrac = Reduce(ToFraction(x, 100));
            long[] yvalFrac = Reduce(ToFraction(y, 100));
            long gcd = Gcd(xvalFrac[1], yvalFrac[1]);
            qVjf xNumerator = ToExact(xvalFrac[0]);
            qVjf xDenominator = ToExact(xvalFrac[1] / gcd);
            qVjf yNumerator = ToExact(yvalFrac[0]);
            qVjf yDenominator = ToExact(yvalFrac[1] / gcd);
            return new kVu8(xNumerator.Bj5F(yDenominator), yNumerator.Bj5F(xDenominator), xDenominator.Bj5F(ToExact(yvalFrac[1])));
        }

        [NotNull]
        private static qVjf ToExact(long value)
        {
            return new iVjt(value);
        }

        public virtual int aj5f([NotNull] mV3u t, [NotNull] kVu8 f)
        {
            return gj5a(t.a(), t.b(), f);
        }

        public virtual bool vj5w([NotNull] kVu8 a, [NotNull] kVu8 b, [NotNull] kVu8 c)
        {
            return gj5a(a, b, c) < 0;
        }

        public virtual bool nj5Z([NotNull] kVu8 a, [NotNull] kVu8 b, [NotNull] kVu8 c)
        {
            return gj5a(a, b, c) > 0;
        }

        public virtual bool Ej5y([NotNull] kVu8 a, [NotNull] kVu8 b, [NotNull] kVu8 c)
        {
            return gj5a(a, b, c) == 0;
        }

        [NotNull]
        public virtual fhpl Jj5S([NotNull] kVu8 h)
        {
            return new fhpl(uj5n(h), Tj5s(h));
        }

        [NotNull]
        internal static long[] Reduce([NotNull] long[] vector)
        {
            long gcd = Gcd(vector[0], vector[1]);
            vector[0] /= gcd;
            vector[1] /= gcd;
            return vector;
        }

        internal static long Gcd(long a, long b)
        {
            for (;;)
            {
                if (b == 0)
                    break;
                long m = a;
                a = b;
                b = m % b;
            }
            return Math.Abs(a);
        }

        [NotNull]
        private static long[] ToFraction(double value, int scale)
        {
            return new long[2] { gqw7.c(value * (double)scale), scale };
        }

        [NotNull]
        private static readonly YVuW Instance = new YVuW();

        private static readonly double MachineEpsilon = Math.Pow(0.5, 52.0);

        [NotNull]
        private static readonly IComparer<object> XYComparator = new YVuW.XYComparer();

        [NotNull]
        private static readonly IComparer<object> XComparator = new YVuW.XComparer();

        [NotNull]
        private static readonly IComparer<object> YComparator = new YVuW.YComparer();

        [NotNull]
        private static readonly IComparer<object> SlopeComparator = new YVuW.SlopeComparer();

        internal class XComparer : IComparer<object>, aA0I.pA6A
        {
            public virtual int Compare([NotNull] object a, [NotNull] object b)
            {
                kVu8 a2 = (kVu8)a;
                kVu8 b2 = (kVu8)b;
                double left = a2.d() * b2.f();
                double right = b2.d() * a2.f();
                double difference = left - right;
                left = Math.Abs(left);
                right = Math.Abs(right);
                double errorBound = 4.0 * (left + right) * YVuW.MachineEpsilon;
                if (difference > errorBound)
                    return 1;
                if (difference < -errorBound)
                    return -1;
                if (errorBound < 1.0)
                    return 0;
                qVjf aW = a2.a().Bj5F(b2.c());
                qVjf bW = b2.a().Bj5F(a2.c());
                return aW.Aj56(bW);
            }
        }

        internal class YComparer : IComparer<object>, aA0I.pA6A
        {
            public virtual int Compare([NotNull] object a, [NotNull] object b)
            {
                kVu8 a2 = (kVu8)a;
                kVu8 b2 = (kVu8)b;
                double left = a2.e() * b2.f();
                double right = b2.e() * a2.f();
                double difference = left - right;
                left = Math.Abs(left);
                right = Math.Abs(right);
                double errorBound = 4.0 * (left + right) * YVuW.MachineEpsilon;
                if (difference > errorBound)
                    return 1;
                if (difference < -errorBound)
                    return -1;
                if (errorBound < 1.0)
                    return 0;
                qVjf aW = a2.b().Bj5F(b2.c());
                qVjf bW = b2.b().Bj5F(a2.c());
                return aW.Aj56(bW);
            }
        }

        internal class XYComparer : IComparer<object>, aA0I.pA6A
        {
            public virtual int Compare([NotNull] object a, [NotNull] object b)
            {
                kVu8 a2 = (kVu8)a;
                kVu8 b2 = (kVu8)b;
                double left = a2.d() * b2.f();
                double right = b2.d() * a2.f();
                double difference = left - right;
                left = Math.Abs(left);
                right = Math.Abs(right);
                double errorBound = 4.0 * (left + right) * YVuW.MachineEpsilon;
                if (difference > errorBound)
                    return 1;
                if (difference < -errorBound)
                    return -1;
                if (errorBound < 1.0)
                {
                    left = a2.e() * b2.f();
                    right = b2.e() * a2.f();
                    difference = left - right;
                    left = Math.Abs(left);
                    right = Math.Abs(right);
                    errorBound = 4.0 * (left + right) * YVuW.MachineEpsilon;
                    if (difference > errorBound)
                        return 1;
                    if (difference < -errorBound)
                        return -1;
                    if (errorBound < 1.0)
                        return 0;
                }
                qVjf aW = a2.a().Bj5F(b2.c());
                qVjf bW = b2.a().Bj5F(a2.c());
                int xx = aW.Aj56(bW);
                if (xx != 0)
                    return xx;
                qVjf cW = a2.b().Bj5F(b2.c());
                qVjf dW = b2.b().Bj5F(a2.c());
                return cW.Aj56(dW);
            }
        }

        internal class SlopeComparer : IComparer<object>, aA0I.pA6A
        {
            public virtual int Compare([NotNull] object a, [NotNull] object b)
            {
                mV3u a2 = (mV3u)a;
                mV3u b2 = (mV3u)b;
                qVjf da2 = a2.c();
                qVjf db2 = b2.c();
                qVjf ds2 = a2.d();
                qVjf dt2 = b2.d();
                bool oneXDeltaZero = da2.Ij5T() == 0;
                bool otherXDeltaZero = db2.Ij5T() == 0;
                if (oneXDeltaZero || otherXDeltaZero)
                {
                    if (oneXDeltaZero && otherXDeltaZero)
                        return 0;
                    if (otherXDeltaZero)
                        return -1;
                    return 1;
                }
                int t = ds2.Bj5F(db2).Aj56(dt2.Bj5F(da2));
                if (da2.Ij5T() * db2.Ij5T() < 0)
                    return -t;
                return t;
            }
        }
    }
}
