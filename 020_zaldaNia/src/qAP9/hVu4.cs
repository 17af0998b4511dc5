using System;
using System.Collections.Generic;

namespace qAP9
{
    /// <summary>
    /// Tests whether points lie inside, on the boundary of or outside a polygon.
    /// </summary>
    ///
    /// <remarks>
    /// A point is classified by counting the polygon segments that a vertical ray
    /// starting at the point crosses.
    /// </remarks>
    internal class hVu4
    {
        /// <summary>
        /// The point orientation test implementation.
        /// </summary>
        [NotNull]
        private cVuL orientationTest;

        /// <summary>
        /// Stores the polygon being tested.
        /// </summary>
        [NotNull]
        private kVu8[] points;

        /// <summary>
        /// The segments of the polygon.
        /// </summary>
        [NotNull]
        private mV3u[] segments;

        /// <summary>
        /// The left most point of the polygon.
        /// </summary>
        [NotNull]
        private kVu8 leftMost;

        /// <summary>
        /// The right most point of the polygon.
        /// </summary>
        [NotNull]
        private kVu8 rightMost;

        /// <summary>
        /// The point of the polygon with the smallest y value.
        /// </summary>
        [NotNull]
        private kVu8 topMost;

        /// <summary>
        /// The point of the polygon with the largest y value.
        /// </summary>
        [NotNull]
        private kVu8 bottomMost;

        /// <summary>
        /// The orientation of a closed polygon, 0 for an open polygon.
        /// </summary>
        internal int polygonOrientation;

        /// <summary>
        /// Constructs a new inout test for a polygon.
        /// </summary>
        ///
        /// <param name="ps">The polygon's points in correct order.</param>
        /// <param name="closed">Whether the polygon is closed.</param>
        /// <param name="orientationChecker">The point order implementation.</param>
        public hVu4([NotNull] kVu8[] ps, bool closed, [NotNull] cVuL orientationChecker)
        {
            orientationTest = orientationChecker;
            bool additional = false;
            int ie = a(ps);
            if (closed)
                polygonOrientation = ie;
            else
            {
                polygonOrientation = 0;
                if (ie == 1)
                    additional = true;
            }
            int length = ps.Length;
            points = new kVu8[length];
            segments = new mV3u[length];
            IComparer<object> xyz = orientationTest.e4();
            IComparer<object> yxy = orientationTest.e5();
            leftMost = ps[0];
            rightMost = ps[0];
            topMost = ps[0];
            bottomMost = ps[0];
            for (int i = 0; i < length; ++i)
            {
                kVu8 h = ps[i];
                if (additional)
                {
                    points[length - 1 - i] = h;
                    segments[length - 1 - i] = orientationTest.rj5D(h, ps[(i - 1 + length) % length]);
                }
                else
                {
                    points[i] = h;
                    segments[i] = orientationTest.rj5D(h, ps[(i + 1) % length]);
                }
                if (xyz.Compare(h, leftMost) < 0)
                    leftMost = h;
                if (xyz.Compare(h, rightMost) > 0)
                    rightMost = h;
                if (yxy.Compare(h, topMost) < 0)
                    topMost = h;
                if (yxy.Compare(h, bottomMost) > 0)
                    bottomMost = h;
            }
        }

        /// <summary>
        /// Returns the region the given point belongs to.
        /// </summary>
        ///
        /// <remarks>
        /// <code>0</code> if the point lies on the boundary,
        /// <code>1</code> if the point lies inside and
        /// <code>2</code> if the point lies outside of the polygon.
        /// </remarks>
        /// <param name="p">The query point</param>
        /// <returns>The integer index for the query point's region.</returns>
        public virtual int a([NotNull] kVu8 p)
        {
            IComparer<object> xyx = orientationTest.e4();
            IComparer<object> yComparer = orientationTest.e5();
            int ul = xyx.Compare(p, leftMost);
            int ur = xyx.Compare(p, rightMost);
            int ll = yComparer.Compare(p, topMost);
            int lr = yComparer.Compare(p, bottomMost);
            bool smallerLeftMost = ul < 0;
            bool largerRightMost = ur > 0;
            bool aboveTopMost = ll < 0;
            bool belowBottomMost = lr > 0;
            if (smallerLeftMost)
                return 2;       // Left of the leftmost
            if (largerRightMost)
                return 2;       // Right of the rightmost
            if (aboveTopMost)
                return 2;       // Above the uppermost
            if (belowBottomMost)
                return 2;       // Below the lowermost

            for (int i = 0; i < segments.Length; ++i)
            {
                if (segments[i].a(p))
                    return 0;   // p is on the boundary
            }

            IComparer<object> xyz = orientationTest.e4();
            int count = 0;
            for (int j = 0; j < segments.Length; ++j)
            {
                mV3u s = segments[j];
                kVu8 left = s.a();
                kVu8 right = s.b();

                int dir1 = xyz.Compare(left, right);
                if (dir1 == 0)
                    continue;   // vertical segments are never crossed

                if (dir1 > 0)
                {
                    // Swap left and right
                    kVu8 temp = left;
                    left = right;
                    right = temp;
                }

                if (xyz.Compare(left, p) > 0)
                    continue;
                if (xyz.Compare(p, right) >= 0)
                    continue;
                if (orientationTest.gj5a(left, right, p) < 0)
                    count++;
            }

            if (((count % 2) == 0))
                return 2;   // Not inside
            else
                return 1;   // Inside
        }

        /// <summary>
        /// Returns whether a given query point lies inside, on the boundary or outside.
        /// </summary>
        ///
        /// <remarks>
        /// <code>0</code> if the point lies on the boundary. Otherwise the sign
        /// depends on the region of the point and the orientation of the polygon.
        /// </remarks>
        /// <param name="p">The query point</param>
        /// <returns>The position of the point relative to the polygon.</returns>
        public virtual int b([NotNull] kVu8 p)
        {
            int result = a(p);
            switch (result)
            {
                case 2:
                    return polygonOrientation == 0 ? -1 : 1;
                case 1:
                    return polygonOrientation == 0 ? 1 : -1;
                case 0:
                    return 0;
                default:
                    throw new Exception("Illegal return value of regionOf: " + result);
            }
        }

        /// <summary>
        /// Returns the intersection points of the given segment with the boundary of the polygon.
        /// </summary>
        ///
        /// <param name="l">The segment</param>
        /// <returns>The intersection points with the polygon's segments.</returns>
        [NotNull]
        public virtual kVu8[] a([NotNull] mV3u l)
        {
            Lqf3 cutPoints = new Lqf3();
            for (int i = 0; i < segments.Length; ++i)
            {
                kVu8 cutPoint = l.b(segments[i]);
                if (cutPoint != null)
                    cutPoints.Add(cutPoint);
            }
            return (kVu8[])(cutPoints.ru(new kVu8[cutPoints.get_Count()]));
        }

        /// <summary>
        /// Returns the orientation of the polygon, 0 for an open polygon.
        /// </summary>
        ///
        /// <returns>The orientation of the polygon</returns>
        /// <see cref="polygonOrientation"/>
        public virtual int a()
        {
            return polygonOrientation;
        }

        /// <summary>
        /// Determines the orientation of the polygon at its smallest point.
        /// </summary>
        ///
        /// <param name="ps">The list of points</param>
        /// <returns>1 if the polygon is clockwise, 0 otherwise</returns>
        protected virtual int a([NotNull] kVu8[] ps)
        {
            int n = ps.Length;
            kVu8 min = ps[0];
            int minId = 0;
            IComparer<object> xyz = orientationTest.e3();
            for (int i = 1; i < n; ++i)
            {
                kVu8 candidate = ps[i];
                if (xyz.Compare(candidate, min) < 0)
                {
                    min = candidate;
                    minId = i;
                }
            }

            // Get predecessor of minimum point
            int predId = minId > 0 ? minId - 1 : ps.Length - 1;
            kVu8 pred = ps[predId];
            int orientation;
            kVu8 succ;
            do
            {
                // Walk the successors until one is not collinear with predecessor and minimum
                succ = ps[minId++ % n];
                orientation = orientationTest.gj5a(pred, min, succ);
            }
            while (orientation == 0 && succ != pred);
            return orientation < 0 ? 1 : 0;
        }
    }
}
