/*
 * Builds sets of four zh1E borders, in the order top, right, bottom, left, around points,
 * segments, axis-aligned vAxE rectangles and rotated nhmK rectangles, and tests two such sets for
 * overlap. Rotated shapes are first padded by 0.1. Axis-aligned or zero-size ones then fall back
 * to their bounding box; the others get borders made of two sloped pieces between their extreme
 * corners. The nested tAzZ obstacles compute their border set lazily and merge the member that
 * matches a hqSe side into one shared border. The a(obstacles, side, unbounded) entry creates that
 * shared border at a start position and folds every obstacle into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms.Geometry;

namespace qAP9 {
    internal class IAzI {
        private IAzI() {
        }

        /// <summary>
        /// Segments of length 0.001 or less never count as overlapping; longer ones are turned into
        /// a thin padded rectangle first.
        /// </summary>
        internal static bool a(AA4F segment, zh1E[] borders) {
            return segment.bjxM() > 0.001 && Overlaps(a(segment), borders);
        }

        internal static bool a(nhmK rectangle, zh1E[] borders) {
            return Overlaps(c(rectangle), borders);
        }

        /// <summary>
        /// The point becomes a 0.2 by 0.2 box centred on it, and e adds no padding, so that box is
        /// tested as is.
        /// </summary>
        internal static bool a(fhpl point, zh1E[] borders) {
            return Overlaps(e(new vAxE(point.X - 0.1, point.Y - 0.1, 0.2, 0.2)), borders);
        }

        /// <summary>
        /// Each element must be a tAzZ or the cast throws; obstacles act on the same border one
        /// after another in list order.
        /// </summary>
        internal static void a(zh1E border, IList<object> obstacles, hqSe side) {
            var iterator = mqf8.c<object>(obstacles);
            while (iterator.HasNext()) {
                ((tAzZ)iterator.Next()).a(border, side);
            }
        }

        /// <summary>
        /// Starts from a border over the full double range, placed at MinValue for Right and nqSg
        /// and at MaxValue for the other sides. The rectangle's edge for that side then acts on it
        /// through QY6n or zY6L, and a side outside the four leaves the start border unchanged.
        /// </summary>
        internal static zh1E a(vAxE rectangle, hqSe side) {
            var from = double.MinValue;
            var to = double.MaxValue;
            double position;
            if (IsRightOrBottom(side)) {
                position = double.MinValue;
            } else {
                position = double.MaxValue;
            }
            var border = new zh1E(from, to, position);
            if (hqSe.Right.Equals(side)) {
                border.QY6n(rectangle.cAx7, rectangle.cAx7 + rectangle.rhmJ, rectangle.BAxN + rectangle.EhmX);
            } else if (hqSe.Left.Equals(side)) {
                border.zY6L(rectangle.cAx7, rectangle.cAx7 + rectangle.rhmJ, rectangle.BAxN);
            } else if (hqSe.nqSg.Equals(side)) {
                border.QY6n(rectangle.BAxN, rectangle.BAxN + rectangle.EhmX, rectangle.cAx7 + rectangle.rhmJ);
            } else if (hqSe.cqSx.Equals(side)) {
                border.zY6L(rectangle.BAxN, rectangle.BAxN + rectangle.EhmX, rectangle.cAx7);
            }
            return border;
        }

        /// <summary>
        /// When bounded, the start position is the nearest obstacle edge facing the side, read from
        /// each obstacle's sjev bounds; for example, Right with BAxN values 10 and 4 starts at 4.
        /// An empty list leaves the opposite extreme, MaxValue for Right and nqSg. When unbounded,
        /// the start is the same extreme that the single-rectangle overload uses.
        /// </summary>
        internal static zh1E a(IList<object> obstacles, hqSe side, bool unbounded) {
            double position;
            if (!unbounded) {
                double bound;
                if (IsRightOrBottom(side)) {
                    bound = double.MaxValue;
                } else {
                    bound = double.MinValue;
                }
                var iterator = mqf8.c<object>(obstacles);
                while (iterator.HasNext()) {
                    var bounds = ((tAzZ)iterator.Next()).sjev();
                    if (hqSe.Right.Equals(side)) {
                        bound = Math.Min(bound, bounds.BAxN);
                    } else if (hqSe.Left.Equals(side)) {
                        bound = Math.Max(bound, bounds.BAxN + bounds.EhmX);
                    } else if (hqSe.nqSg.Equals(side)) {
                        bound = Math.Min(bound, bounds.cAx7);
                    } else if (hqSe.cqSx.Equals(side)) {
                        bound = Math.Max(bound, bounds.cAx7 + bounds.rhmJ);
                    }
                }
                position = bound;
            } else {
                if (IsRightOrBottom(side)) {
                    position = double.MinValue;
                } else {
                    position = double.MaxValue;
                }
            }
            // Every obstacle then acts on the border through its own cached border set.
            var border = new zh1E(double.MinValue, double.MaxValue, position);
            a(border, obstacles, side);
            return border;
        }

        private static bool IsRightOrBottom(hqSe side) {
            return hqSe.Right.Equals(side) || hqSe.nqSg.Equals(side);
        }

        /// <summary>
        /// Both arrays must follow the top, right, bottom, left order that c and e build; the sets
        /// overlap only when all four UYvP results are negative.
        /// </summary>
        private static bool Overlaps(zh1E[] first, zh1E[] second) {
            var firstTop = first[0];
            var secondTop = second[0];
            var firstRight = first[1];
            var secondRight = second[1];
            var firstLeft = first[3];
            var secondLeft = second[3];
            var firstBottom = first[2];
            var secondBottom = second[2];
            return firstBottom.UYvP(secondTop) < 0.0 && secondBottom.UYvP(firstTop) < 0.0 && firstRight.UYvP(secondLeft) < 0.0 && secondRight.UYvP(firstLeft) < 0.0;
        }

        /// <summary>
        /// Turns the segment into an nhmK of the segment's length and 0.001 thick, oriented by Bjx7
        /// turned by minus a quarter turn, then reuses the rotated-rectangle path, which adds the
        /// 0.1 padding.
        /// </summary>
        internal static zh1E[] a(AA4F segment) {
            var direction = segment.Bjx7().lYTS(-1.5707963267948966);
            var rectangle = new nhmK(segment.mjxT, new Bhm5(segment.bjxM(), 0.001), direction);
            return c(rectangle);
        }

        /// <summary>
        /// Padding comes first, so the degenerate test and the corner search both see the enlarged
        /// rectangle. Axis-aligned or zero-size rectangles skip the sloped construction and use
        /// their Oje4 bounding box.
        /// </summary>
        internal static zh1E[] c(nhmK rectangle) {
            rectangle = Enlarge(rectangle, 0.1);
            if (IsDegenerate(rectangle)) {
                return e(rectangle.Oje4);
            }
            var extremes = new ExtremePoints(rectangle);
            var top = TopOf(extremes);
            var bottom = BottomOf(extremes);
            var left = LeftOf(extremes);
            var right = RightOf(extremes);
            return new[]
                {
                    top,
                    right,
                    bottom,
                    left
                };
        }

        internal static zh1E[] e(vAxE rectangle) {
            var top = TopOf(rectangle);
            var bottom = BottomOf(rectangle);
            var left = LeftOf(rectangle);
            var right = RightOf(rectangle);
            return new[]
                {
                    top,
                    right,
                    bottom,
                    left
                };
        }

        private static zh1E TopOf(vAxE rectangle) {
            return new zh1E(rectangle.X, rectangle.X + rectangle.Width, rectangle.Y);
        }

        /// <summary>
        /// The border spans the minX to maxX corners in rhp3 and sits at the larger LhpO of those
        /// two corners. It gets two sloped pieces that pass through the minY corner.
        /// </summary>
        private static zh1E TopOf(ExtremePoints extremes) {
            var minX = extremes.MinX();
            var maxX = extremes.MaxX();
            var minY = extremes.MinY();
            var border = new zh1E(minX.rhp3, maxX.rhp3, Math.Max(minX.LhpO, maxX.LhpO));
            border.WY6D(minX.rhp3, minY.rhp3, minX.LhpO, Slope(minX, minY));
            border.WY6D(minY.rhp3, maxX.rhp3, minY.LhpO, Slope(minY, maxX));
            return border;
        }

        private static zh1E LeftOf(vAxE rectangle) {
            return new zh1E(rectangle.Y, rectangle.Y + rectangle.Height, rectangle.X);
        }

        /// <summary>
        /// Left and right borders run along LhpO, so the slopes between corners are inverted to
        /// give the change in rhp3 per unit of LhpO.
        /// </summary>
        private static zh1E LeftOf(ExtremePoints extremes) {
            var minX = extremes.MinX();
            var maxY = extremes.MaxY();
            var minY = extremes.MinY();
            var border = new zh1E(minY.LhpO, maxY.LhpO, Math.Max(minY.rhp3, maxY.rhp3));
            border.WY6D(minY.LhpO, minX.LhpO, minY.rhp3, Inverse(Slope(minY, minX)));
            border.WY6D(minX.LhpO, maxY.LhpO, minX.rhp3, Inverse(Slope(minX, maxY)));
            return border;
        }

        private static zh1E RightOf(vAxE rectangle) {
            return new zh1E(rectangle.Y, rectangle.Y + rectangle.Height, rectangle.X + rectangle.Width);
        }

        private static zh1E RightOf(ExtremePoints extremes) {
            var maxX = extremes.MaxX();
            var maxY = extremes.MaxY();
            var minY = extremes.MinY();
            var border = new zh1E(minY.LhpO, maxY.LhpO, Math.Min(minY.rhp3, maxY.rhp3));
            border.WY6D(minY.LhpO, maxX.LhpO, minY.rhp3, Inverse(Slope(minY, maxX)));
            border.WY6D(maxX.LhpO, maxY.LhpO, maxX.rhp3, Inverse(Slope(maxX, maxY)));
            return border;
        }

        /// <summary>
        /// Keeps the sentinels from Slope consistent: 0 maps to MaxValue and MaxValue maps back to
        /// 0. Any other slope is simply inverted, so 2 becomes 0.5.
        /// </summary>
        private static double Inverse(double value) {
            return (value == 0.0) ? double.MaxValue : ((value == double.MaxValue) ? 0.0 : (1.0 / value));
        }

        private static zh1E BottomOf(vAxE rectangle) {
            return new zh1E(rectangle.X, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
        }

        /// <summary>
        /// Mirrors TopOf through the maxY corner, placed at the smaller LhpO of the minX and maxX
        /// corners.
        /// </summary>
        private static zh1E BottomOf(ExtremePoints extremes) {
            var minX = extremes.MinX();
            var maxX = extremes.MaxX();
            var maxY = extremes.MaxY();
            var border = new zh1E(minX.rhp3, maxX.rhp3, Math.Min(minX.LhpO, maxX.LhpO));
            border.WY6D(minX.rhp3, maxY.rhp3, minX.LhpO, Slope(minX, maxY));
            border.WY6D(maxY.rhp3, maxX.rhp3, maxY.LhpO, Slope(maxY, maxX));
            return border;
        }

        private static bool IsDegenerate(nhmK rectangle) {
            return IsAxisAligned(rectangle) || rectangle.Vj2V == 0.0 || rectangle.Aj2A == 0.0;
        }

        /// <summary>
        /// A zero margin returns the same instance. Otherwise a copy grows by twice the margin in
        /// both Aj2A and Vj2V, so a margin of 0.1 adds 0.2 to each. NYl1 is assigned after Mjem so
        /// that the copy ends with the original's value.
        /// </summary>
        private static nhmK Enlarge(nhmK rectangle, double margin) {
            if (margin == 0.0) {
                return rectangle;
            }
            var enlarged = new nhmK(rectangle);
            enlarged.Mjem(rectangle.Aj2A + 2.0 * margin, rectangle.Vj2V + 2.0 * margin);
            enlarged.NYl1 = rectangle.NYl1;
            return enlarged;
        }

        /// <summary>
        /// Equal LhpO within 0.001 is tested first and gives 0; equal rhp3 then gives MaxValue as
        /// the vertical marker. Otherwise the result is the LhpO change over the rhp3 change, so
        /// (0,0) to (2,4) gives 2.
        /// </summary>
        private static double Slope(fhpl first, fhpl second) {
            return AreClose(first.LhpO, second.LhpO) ? 0.0 : (AreClose(first.rhp3, second.rhp3) ? double.MaxValue : ((second.LhpO - first.LhpO) / (second.rhp3 - first.rhp3)));
        }

        private static bool AreClose(double first, double second) {
            return Math.Abs(first - second) < 0.001;
        }

        /// <summary>
        /// Aligned when one of BYvb and lYvM is within 0.001 of 0 and the other is within 0.001 of
        /// 1 or -1; (0.0005, -0.9995) counts as aligned.
        /// </summary>
        private static bool IsAxisAligned(nhmK rectangle) {
            var upX = rectangle.BYvb();
            var upY = rectangle.lYvM();
            return (AreClose(upX, 0.0) && (AreClose(upY, 1.0) || AreClose(upY, -1.0))) || (AreClose(upY, 0.0) && (AreClose(upX, 1.0) || AreClose(upX, -1.0)));
        }

        /// <summary>
        /// Subclasses supply the border set through fjxr and, through sjev, the bounds that set the
        /// bounded start position.
        /// </summary>
        internal abstract class tAzZ : pAuO {
            private zh1E[] borders;

            internal abstract zh1E[] fjxr();

            [SpecialName]
            public abstract vAxE sjev();

            /// <summary>
            /// The border set is computed on the first call and reused afterwards. cqSx and Left
            /// merge the first and fourth border with dYvH, Right and nqSg merge the second and
            /// third with KY6z, and any other side throws InvalidOperationException.
            /// </summary>
            internal virtual void a(zh1E border, hqSe side) {
                if (borders == null) {
                    borders = fjxr();
                }
                if (hqSe.cqSx.Equals(side)) {
                    border.dYvH(borders[0]);
                    return;
                }
                if (hqSe.Right.Equals(side)) {
                    border.KY6z(borders[1]);
                    return;
                }
                if (hqSe.nqSg.Equals(side)) {
                    border.KY6z(borders[2]);
                    return;
                }
                if (!hqSe.Left.Equals(side)) {
                    throw new InvalidOperationException();
                }
                border.dYvH(borders[3]);
            }

            internal static tAzZ a(vAxE rectangle) {
                return new RectangleObstacle(rectangle);
            }

            internal static tAzZ a(nhmK rectangle) {
                return new OrientedRectangleObstacle(rectangle);
            }

            internal static tAzZ a(AA4F segment) {
                return new SegmentObstacle(segment);
            }

            internal static tAzZ a(fhpl start, fhpl end) {
                return new SegmentObstacle(new AA4F(start, end));
            }
        }

        private class RectangleObstacle : tAzZ {
            private readonly vAxE rectangle;

            internal RectangleObstacle(vAxE rectangle) {
                this.rectangle = rectangle;
            }

            internal override zh1E[] fjxr() {
                return e(rectangle);
            }

            [SpecialName]
            public override vAxE sjev() {
                return rectangle;
            }
        }

        /// <summary>
        /// Borders follow the rotated outline, while sjev reports only the axis-aligned Oje4 box.
        /// </summary>
        private class OrientedRectangleObstacle : tAzZ {
            private readonly nhmK rectangle;

            internal OrientedRectangleObstacle(nhmK rectangle) {
                this.rectangle = rectangle;
            }

            internal override zh1E[] fjxr() {
                return c(rectangle);
            }

            [SpecialName]
            public override vAxE sjev() {
                return rectangle.Oje4;
            }
        }

        /// <summary>
        /// Borders come from the thin padded rectangle built around the segment; sjev reports the
        /// segment's Oje4 box.
        /// </summary>
        private class SegmentObstacle : tAzZ {
            private readonly AA4F segment;

            internal SegmentObstacle(AA4F segment) {
                this.segment = segment;
            }

            internal override zh1E[] fjxr() {
                return IAzI.a(segment);
            }

            [SpecialName]
            public override vAxE sjev() {
                return segment.Oje4;
            }
        }

        /// <summary>
        /// Corners are compared with strict inequalities, so ties keep the earlier corner from
        /// uhmC. A corner that raises maxY cannot also lie below minY, because both start at the
        /// first corner and only move outward, so the else branches lose no case; the same holds
        /// for the rhp3 pair.
        /// </summary>
        private class ExtremePoints {
            private fhpl minY;

            private fhpl maxY;

            private fhpl minX;

            private fhpl maxX;

            internal ExtremePoints(nhmK rectangle) {
                var corners = nhmK.uhmC(rectangle);
                minY = corners[0];
                maxY = corners[0];
                minX = corners[0];
                maxX = corners[0];
                for (var i = 1; i < corners.Length; i++) {
                    var corner = corners[i];
                    if (corner.LhpO > maxY.LhpO) {
                        maxY = corner;
                    } else {
                        if (corner.LhpO < minY.LhpO) {
                            minY = corner;
                        }
                    }
                    if (corner.rhp3 < minX.rhp3) {
                        minX = corner;
                    } else {
                        if (corner.rhp3 > maxX.rhp3) {
                            maxX = corner;
                        }
                    }
                }
            }

            internal virtual fhpl MinY() {
                return minY;
            }

            internal virtual fhpl MaxY() {
                return maxY;
            }

            internal virtual fhpl MinX() {
                return minX;
            }

            internal virtual fhpl MaxX() {
                return maxX;
            }
        }
    }
}
