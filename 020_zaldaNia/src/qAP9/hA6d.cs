/*
 * Derives four zh1E profiles of a node, one per side, through f, e, d and c. When the node is
 * axis-aligned or has a zero Vj2V or Aj2A, each profile is a flat segment taken from its Oje4
 * bounds. Otherwise ExtremePoints picks the points of nhmK.uhmC(node) with extreme rhp3 and LhpO,
 * and the profile runs between two of them, bending at a third, with one sloped piece per half
 * added by WY6D. f and c span rhp3, while e and d span LhpO and so invert their slopes.
 */
using System;


namespace qAP9
{
    class hA6d
    {
        private hA6d()
        {
        }


        /// <summary>
        /// Spans from the lowest to the highest rhp3 and bends at the MinY point; the base value is
        /// the larger LhpO of the two ends.
        /// </summary>
        internal static zh1E f(nhmK node)
        {
            fhpl start, end, corner;
            if (UsesBounds(node))
            {
                vAxE bounds = node.Oje4;
                return new zh1E(bounds.X, bounds.X + bounds.Width, bounds.Y);
            }

            hA6d.ExtremePoints extremes = new hA6d.ExtremePoints(node);

            start = extremes.MinX;
            end = extremes.MaxX;
            corner = extremes.MinY;

            zh1E line = new zh1E(start.rhp3, end.rhp3, System.Math.Max(start.LhpO, end.LhpO));

            line.WY6D(start.rhp3, corner.rhp3, start.LhpO, Slope(start, corner));
            line.WY6D(corner.rhp3, end.rhp3, corner.LhpO, Slope(corner, end));

            return line;
        }

        /// <summary>
        /// Swaps the axes of f: the span runs along LhpO from MinY to MaxY with the corner at MinX,
        /// so each slope becomes change of rhp3 per change of LhpO.
        /// </summary>
        internal static zh1E e(nhmK node)
        {
            fhpl corner, end, start;
            if (UsesBounds(node))
            {
                vAxE bounds = node.Oje4;
                return new zh1E(bounds.Y, bounds.Y + bounds.Height, bounds.X);
            }


            hA6d.ExtremePoints extremes = new hA6d.ExtremePoints(node);

            corner = extremes.MinX;
            end = extremes.MaxY;
            start = extremes.MinY;

            zh1E line = new zh1E(start.LhpO,end.LhpO,System.Math.Max(start.rhp3,end.rhp3));

            line.WY6D(start.LhpO, corner.LhpO, start.rhp3, Invert(Slope(start, corner)));
            line.WY6D(corner.LhpO, end.LhpO, corner.rhp3, Invert(Slope(corner, end)));

            return line;
        }

        /// <summary>
        /// Like e but bending at MaxX, with the smaller rhp3 of the ends as base and the bounds
        /// value offset by the width.
        /// </summary>
        internal static zh1E d(nhmK node)
        {
            fhpl corner, end, start;
            if (UsesBounds(node))
            {
                vAxE bounds = node.Oje4;
                return new zh1E(bounds.Y, bounds.Y + bounds.Height, bounds.X + bounds.Width);
            }

            hA6d.ExtremePoints extremes = new hA6d.ExtremePoints(node);

            corner = extremes.MaxX;
            end = extremes.MaxY;
            start = extremes.MinY;

            zh1E line = new zh1E(start.LhpO, end.LhpO, System.Math.Min(start.rhp3, end.rhp3));

            line.WY6D(start.LhpO, corner.LhpO, start.rhp3, Invert(Slope(start, corner)));
            line.WY6D(corner.LhpO, end.LhpO, corner.rhp3, Invert(Slope(corner, end)));

            return line;
        }


        /// <summary>
        /// double.MaxValue is the vertical-slope marker returned by Slope, so 0 and MaxValue swap
        /// instead of dividing by zero. Example: 0.5 inverts to 2.
        /// </summary>
        private static double Invert(double value)
        {
            if (value == 0)
            {
                return double.MaxValue;
            }
            else if (value == double.MaxValue)
            {
                return 0;
            }

            return 1/value;
        }

        /// <summary>
        /// Counterpart of f, bending at MaxY and taking the smaller LhpO of the ends as base value.
        /// </summary>
        internal static zh1E c(nhmK node)
        {
            fhpl start, end, corner;
            if (UsesBounds(node))
            {
                vAxE bounds = node.Oje4;
                return new zh1E(bounds.X, bounds.X + bounds.Width, bounds.Y + bounds.Height);
            }


            hA6d.ExtremePoints extremes = new hA6d.ExtremePoints(node);

            start = extremes.MinX;
            end = extremes.MaxX;
            corner = extremes.MaxY;

            zh1E line = new zh1E(start.rhp3, end.rhp3, System.Math.Min(start.LhpO, end.LhpO));

            line.WY6D(start.rhp3, corner.rhp3, start.LhpO, Slope(start, corner));
            line.WY6D(corner.rhp3, end.rhp3, corner.LhpO, Slope(corner, end));

            return line;
        }

        private static bool UsesBounds(nhmK node)
        {
            return IsAxisAligned(node) || node.Vj2V == 0 || node.Aj2A == 0;
        }


        /// <summary>
        /// Returns change in LhpO per change in rhp3. The LhpO check comes first, so two nearly
        /// coincident points give 0. Example: (rhp3 0, LhpO 0) to (4, 2) gives 0.5.
        /// </summary>
        private static double Slope(fhpl from, fhpl to)
        {
            if (NearlyEqual(from.LhpO, to.LhpO))
            {
                return 0;
            }

            if (NearlyEqual(from.rhp3, to.rhp3))
            {
                return double.MaxValue;
            }

            return (to.LhpO - from.LhpO) / (to.rhp3 - from.rhp3);
        }

        private static bool NearlyEqual(double first, double second)
        {
            // The tolerance is an absolute 0.001, whatever the size of the coordinates.
            return System.Math.Abs(first - second) < 0.001;
        }


        private static bool IsAxisAligned(nhmK node)
        {
            double g = node.BYvb();
            double h = node.lYvM();

            // True only when the BYvb() and lYvM() pair lies within tolerance of (0,-1), (0,1),
            // (1,0) or (-1,0).
            return ((NearlyEqual(g, 0) && NearlyEqual(h, -1)) || (NearlyEqual(g, 0) && NearlyEqual(h, 1)) || (NearlyEqual(g, 1) && NearlyEqual(h, 0)) || (NearlyEqual(g, -1) && NearlyEqual(h, 0)));
        }

        private class ExtremePoints
        {
            private fhpl minY;
            private fhpl maxY;
            private fhpl minX;
            private fhpl maxX;

            internal ExtremePoints(nhmK node)
            {
                // Needs at least one point, since index 0 seeds all four extremes. The strict
                // comparisons keep the earliest point on ties.
                fhpl[] points = nhmK.uhmC(node);
                minY = points[0];
                maxY = points[0];
                minX = points[0];
                maxX = points[0];
                for (int i = 1; i < points.Length; i++)
                {
                    fhpl point = points[i];
                    // The else loses nothing: a point above maxY cannot also be below minY, which
                    // never exceeds maxY.
                    if (point.LhpO > maxY.LhpO)
                    {
                        maxY = point;
                    }
                    else if (point.LhpO < minY.LhpO)
                    {
                        minY = point;
                    }

                    if (point.rhp3 < minX.rhp3)
                    {
                        minX = point;
                    }

                    if (point.rhp3 > maxX.rhp3)
                    {
                        maxX = point;
                    }
                }
            }

            internal virtual fhpl MinY
            {
                get { return minY; }
            }

            internal virtual fhpl MaxY
            {
                get { return maxY; }
            }

            internal virtual fhpl MinX
            {
                get { return minX; }
            }

            internal virtual fhpl MaxX
            {
                get { return maxX; }
            }
        }
    }
}
