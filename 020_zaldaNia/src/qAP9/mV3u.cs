using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// A line segment defined by two exactly represented points.
    /// </summary>
    internal class mV3u
    {
        [NotNull]
        private readonly cVuL orientationTest;

        [NotNull]
        private readonly kVu8 source;

        [NotNull]
        private readonly kVu8 target;

        [NotNull]
        private readonly kVu8 smaller;

        [NotNull]
        private readonly kVu8 larger;

        [NotNull]
        private readonly qVjf deltaX;

        [NotNull]
        private readonly qVjf deltaY;

        /// <summary>
        /// Constructs a new segment.
        /// </summary>
        ///
        /// <param name="s">The source point of the segment</param>
        /// <param name="t">The target point of the segment</param>
        /// <param name="c">The point orientation implementation</param>
        public mV3u([NotNull] kVu8 s, [NotNull] kVu8 t, [NotNull] cVuL c)
        {
            source = s;
            target = t;
            deltaX = target.a().Bj5F(source.c()).Mj5U(source.a().Bj5F(target.c()));
            deltaY = target.b().Bj5F(source.c()).Mj5U(source.b().Bj5F(target.c()));
            orientationTest = c;
            if (orientationTest.e3().Compare(source, target) < 0)
            {
                smaller = source;
                larger = target;
            }
            else
            {
                smaller = target;
                larger = source;
            }
        }

        /// <summary>
        /// Returns the source point of the segment.
        /// </summary>
        ///
        /// <returns>The source point of this segment.</returns>
        public virtual kVu8 a()
        {
            return source;
        }

        /// <summary>
        /// Returns the target point of the segment.
        /// </summary>
        ///
        /// <returns>The target point of this segment.</returns>
        public virtual kVu8 b()
        {
            return target;
        }

        /// <summary>
        /// Returns the differential x-value of the source to the target point.
        /// </summary>
        ///
        /// <returns>The differential x-value of this segment.</returns>
        public virtual qVjf c()
        {
            return deltaX;
        }

        /// <summary>
        /// Returns the differential y-value of the source to the target point.
        /// </summary>
        ///
        /// <returns>The differential y-value of this segment.</returns>
        public virtual qVjf d()
        {
            return deltaY;
        }

        /// <summary>
        /// Returns whether this segment is a single point.
        /// </summary>
        ///
        /// <returns>Source and target point are the same.</returns>
        public virtual bool e()
        {
            return (deltaX.Ij5T() == 0) && (deltaY.Ij5T() == 0);
        }

        /// <summary>
        /// Returns whether a point is on this segment.
        /// </summary>
        ///
        /// <param name="p">The point to test</param>
        public virtual bool a([NotNull] kVu8 p)
        {
            if (e())
                return source.Equals(p);
            kVu8 s = a();
            kVu8 t = b();
            if (orientationTest.gj5a(s, t, p) != 0)
                return false;
            IComparer<object> xyz = orientationTest.e3();
            if (xyz.Compare(smaller, p) > 0)
                return false;
            return xyz.Compare(p, larger) <= 0;
        }

        /// <summary>
        /// Returns whether the other segment intersects this one.
        /// </summary>
        ///
        /// <param name="o">The other segment</param>
        /// <returns>Whether the other segment intersects with this one.</returns>
        public virtual bool a([NotNull] mV3u o)
        {
            if (e())
                return o.a(source);
            if (o.e())
                return a(o.a());

            int taf1 = orientationTest.aj5f(this, o.a());
            int taf2 = orientationTest.aj5f(this, o.b());
            int tef1 = orientationTest.aj5f(o, a());
            int tef2 = orientationTest.aj5f(o, b());

            if (taf1 != 0 || taf2 != 0)
            {
                if (taf1 == taf2)
                    return false;
                return tef1 != tef2;
            }

            // Both segments are collinear
            return o.a(a()) || o.a(b()) || a(o.a()) || a(o.b());
        }

        /// <summary>
        /// Returns the intersection point of this and another segment.
        /// </summary>
        ///
        /// <remarks>
        /// The return value is either a newly calculated point or one of
        /// the source and target points of the two segments.
        /// </remarks>
        /// <param name="o">The other segment.</param>
        /// <returns>The intersection point or null if the segments don't intersect.</returns>
        [CanBeNull]
        public virtual kVu8 b([NotNull] mV3u o)
        {
            kVu8 s = source;
            kVu8 t = target;
            kVu8 s0 = o.a();
            kVu8 t0 = o.b();
            if (e())
            {
                if (o.a(s))
                    return s;
                return null;
            }
            if (o.e())
            {
                if (a(s0))
                    return s0;
                return null;
            }

            int taf1 = orientationTest.aj5f(this, o.a());
            int taf2 = orientationTest.aj5f(this, o.b());
            int tef1 = orientationTest.aj5f(o, a());
            int tef2 = orientationTest.aj5f(o, b());

            if (taf1 != 0 || taf2 != 0)
            {
                if (taf1 != taf2 && tef1 != tef2)
                    return c(o); // may be null
                return null;
            }

            // Both segments are collinear
            if (o.a(s))
                return s;
            if (o.a(t))
                return t;
            if (a(s0))
                return s0;
            if (a(t0))
                return t0;
            return null;
        }

        /// <summary>
        /// Returns the intersection point of the lines through this and another segment.
        /// </summary>
        ///
        /// <param name="o">The other segment.</param>
        /// <returns>The intersection point or null if the lines are parallel.</returns>
        [CanBeNull]
        public virtual kVu8 c([NotNull] mV3u o)
        {
            kVu8 s = source;
            kVu8 t = target;
            kVu8 s0 = o.a();
            kVu8 t0 = o.b();
            qVjf denom = deltaY.Bj5F(o.c()).Mj5U(o.d().Bj5F(deltaX));
            if (denom.Ij5T() == 0)
                return null;
            qVjf cuxp = t.a().Bj5F(s.b()).Mj5U(s.a().Bj5F(t.b()));
            qVjf ccxp = t0.a().Bj5F(s0.b()).Mj5U(s0.a().Bj5F(t0.b()));
            qVjf numer1 = ccxp.Bj5F(deltaX).Mj5U(cuxp.Bj5F(o.c()));
            qVjf numer2 = ccxp.Bj5F(deltaY).Mj5U(cuxp.Bj5F(o.d()));
            return new kVu8(numer1, numer2, denom);
        }

        public override bool Equals([CanBeNull] object o)
        {
            if (o == this)
                return true;
            if (!(o is mV3u))
                return false;
            mV3u l = (mV3u)o;
            return l.a().Equals(source) && l.b().Equals(target);
        }

        public override int GetHashCode()
        {
            return 31 * source.GetHashCode() + target.GetHashCode();
        }

        [CanBeNull]
        public override string ToString()
        {
            return "[S: " + source + " - T:" + target + "]";
        }
    }
}
