/*
 * Geometry helpers that answer hit and intersection questions for points, segments, rays, ellipses
 * and boxes with rounded corners. Each method depends only on its arguments and keeps no state, so
 * calls can come in any order. The PointD overloads unpack coordinates into a double-based twin. A
 * miss is reported as double.PositiveInfinity for a parameter or as null for a point. Lxr5, Gxr4
 * and Nxr9 fall back to an object from dxfu.mxLl when their corner-circle shortcut gives no
 * answer.
 */
using System;
using zaldaNia.Geometry;

namespace zxGs
{
    public static class Oxrf
    {
        /// <summary>
        /// p2 is passed on as the ray's direction, not as an end point.
        /// </summary>
        public static double txrd(PointD pt1, PointD pt2, PointD p1, PointD p2)
        {
            return MxrL(pt1.X, pt1.Y, pt2.X, pt2.Y, p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Uses secondPoint1 as a ray origin and secondPoint2 directly as its direction vector.
        /// Cramer's rule solves origin + s·direction = firstPoint1 + u·(firstPoint2 − firstPoint1).
        /// s is returned only when u is in [0, 1] and s ≥ 0. Example: segment (0,0)-(0,2), origin
        /// (-1,1), direction (2,0) gives det = -4, u = 0.5 and s = 0.5, which is the hit (0,1).
        /// </summary>
        internal static double MxrL(double firstPoint1X, double firstPoint1Y, double firstPoint2X, double firstPoint2Y, double secondPoint1X, double secondPoint1Y, double secondPoint2X, double secondPoint2Y)
        {
            var bax = firstPoint2X - firstPoint1X;
            var bay = firstPoint2Y - firstPoint1Y;

            //the determinant of the linear system
            var det = secondPoint2Y * bax - secondPoint2X * bay;
            if (det != 0.0)
            {
                double u;
                var s = (bax * (firstPoint1Y - secondPoint1Y) - bay * (firstPoint1X - secondPoint1X)) / det;
                u = (secondPoint2X * (firstPoint1Y - secondPoint1Y) - secondPoint2Y * (firstPoint1X - secondPoint1X)) / det;
                if (u >= 0 && u <= 1)
                {
                    if (s >= 0)
                    {
                        return s;
                    }
                }
            }

            return double.PositiveInfinity;
        }
        
        /// <summary>
        /// Tests whether testPoint lies strictly inside the ellipse inscribed in rect, widened by
        /// epsilon. A square rect is treated as a circle of radius Width/2 + epsilon.
        /// </summary>
        public static bool lxry(RectD rect, PointD testPoint, double epsilon)
        {
            if (rect.vxrX())
            {
                return false;
            }

            var isCircle = rect.Width == rect.Height;
            var radius = isCircle ? rect.Width / 2.0 + epsilon : 0.0;
            if (isCircle)
            {
                var pointD = testPoint - rect.Center;
                return pointD.X * pointD.X + pointD.Y * pointD.Y < radius * radius;
            }

            if (epsilon != 0.0)
            {
                rect = rect.Hxri(epsilon);
            }

            var centerX = rect.CenterX;
            var centerY = rect.CenterY;

            var cornerX = Math.Max(Math.Abs(testPoint.X - centerX), 0.0);
            var cornerY = Math.Max(Math.Abs(testPoint.Y - centerY), 0.0);

            if (cornerX > rect.Width / 2)
            {
                return false;
            }

            if (cornerY > rect.Height / 2)
            {
                return false;
            }

            // This is a quick accept, because the diamond |dx| + |dy| < min(w,h)/2 lies inside the
            // ellipse.
            if (cornerX + cornerY < Math.Min(rect.Width, rect.Height) * 0.5)
            {
                return true;
            }

            // Stretching the y offset by width/height turns the ellipse into a circle of radius
            // width/2. Example: for a 4×2 rect and offset (1.5, 0.5), the diamond test fails (2 ≥
            // 1), cornerY becomes 1, and 2.25 + 1 < 4, so the point is inside.
            var ratio = rect.Width / rect.Height;
            cornerY *= ratio;
            var rng = rect.Width * 0.5;

            return cornerX * cornerX + cornerY * cornerY < rng * rng;
        }

        /// <summary>
        /// Tests whether (px, py) is within epsilon of the segment src-tgt. Cheap rejections come
        /// first: a bounding box widened by epsilon, then an offset along one axis. The exact
        /// perpendicular distance is computed only if those don't decide.
        /// </summary>
        internal static bool yxrZ(double srcX, double srcY, double tgtX, double tgtY, double px, double py, double epsilon)
        {
            if (srcX > tgtX)
            {
                if (px + epsilon < tgtX)
                {
                    return false;
                }

                if (px - epsilon > srcX)
                {
                    return false;
                }
            }
            else
            {
                if (px + epsilon < srcX)
                {
                    return false;
                }

                if (px - epsilon > tgtX)
                {
                    return false;
                }
            }

            if (srcY > tgtY)
            {
                if (py + epsilon < tgtY)
                {
                    return false;
                }

                if (py - epsilon > srcY)
                {
                    return false;
                }
            }
            else
            {
                if (py + epsilon < srcY)
                {
                    return false;
                }

                if (py - epsilon > tgtY)
                {
                    return false;
                }
            }

            var pointDx = px - srcX;
            var pointDy = py - srcY;
            double lineDx = tgtX - srcX;
            double lineDy = tgtY - srcY;

            // The offset is measured along the axis where the segment changes less, so it is never
            // below the perpendicular distance. Above 2·epsilon the point is rejected, and below
            // epsilon within the segment's span it is accepted. For a zero-length segment, 0/0
            // gives NaN, both comparisons are false, and the end-point test decides.
            if (Math.Abs(lineDx) > Math.Abs(lineDy))
            {
                var expectedDy = lineDy * pointDx / lineDx;
                var deviation = Math.Abs(pointDy - expectedDy);
                if (deviation > epsilon + epsilon)
                {
                    return false;
                }

                if (deviation < epsilon && px >= Math.Min(srcX, tgtX) && px <= Math.Max(srcX, tgtX))
                {
                    return true;
                }
            }
            else
            {
                var expectedDx = lineDx * pointDy / lineDy;
                var deviation = Math.Abs(pointDx - expectedDx);
                if (deviation > epsilon + epsilon)
                {
                    return false;
                }

                if (deviation < epsilon && py >= Math.Min(srcY, tgtY) && py <= Math.Max(srcY, tgtY))
                {
                    return true;
                }
            }

            var epsilon_squared = epsilon * epsilon;
            var num1 = pointDx * pointDx + pointDy * pointDy;
            if (num1 <= epsilon_squared)
            {
                return true;
            }
            else
            {
                var targetDx = px - tgtX;
                var targetDy = py - tgtY;
                if (targetDx * targetDx + targetDy * targetDy <= epsilon_squared)
                {
                    return true;
                }

                var num2 = lineDx * lineDx + lineDy * lineDy;

                if (num2 == 0.0)
                {
                    return false;
                }

                // r is the point's projection as a fraction of the segment length. Outside [0, 1]
                // the nearest point is an end point, and those were already ruled out.
                var num3 = lineDx * pointDx + lineDy * pointDy;
                var r = num3 / num2;
                if (r < 0.0)
                {
                    return false;
                }

                if (r > 1.0)
                {
                    return false;
                }

                // num1 − r·num3 is the squared perpendicular distance. Example: for segment
                // (0,0)-(10,0), epsilon 1 and point (5, 1.5), r = 0.5 and num4 = 27.25 − 25 = 2.25
                // > 1, so the result is false.
                var num4 = num1 - r * num3;
                return num4 <= epsilon_squared;
            }
        }
        
        public static PointD? exrl(RectD rect, PointD peripheryPoint, PointD targetPoint)
        {
            if (rect.vxrX())
            {
                return null;
            }

            var dx = targetPoint.X - peripheryPoint.X;
            var dy = targetPoint.Y - peripheryPoint.Y;

            var xx = peripheryPoint.X - rect.CenterX;
            var yy = peripheryPoint.Y - rect.CenterY;
            // Scaling x by Height/Width maps the ellipse onto a circle of radius Height/2 about
            // the origin, so the usual line-circle formula applies.
            var alpha = rect.Height / rect.Width;
            xx *= alpha;
            dx *= alpha;
            var b = xx + dx;
            var yyyy = yy + dy;
            var radius = rect.Height * 0.5;
            var num = dx * dx + dy * dy;
            var num2 = xx * yyyy - b * yy;
            var disc = radius * radius * num - num2 * num2;
            // Only two distinct crossings are accepted. A tangent, a miss, or peripheryPoint equal
            // to targetPoint (disc = 0) all give null.
            if (disc > 0.0)
            {
                var discSqrt = Math.Sqrt(disc);
                // This picks the crossing reached last when moving from peripheryPoint toward
                // targetPoint. It is the foot of the perpendicular from the center plus the
                // positive root step along the direction.
                var res1 = (num2 * dy + dx * discSqrt) / num;
                double res2 = (-num2 * dx + dy * discSqrt) / num;
                res1 /= alpha;

                // Only x is scaled back by 1/alpha. y is offset by rect.Y plus half the height.
                return new PointD(rect.CenterX + res1, rect.Y + radius + res2);
            }

            return null;
        }
        
        internal static double Nxrr(PointD p1, PointD p2, PointD p3, PointD p4)
        {
            return Fxro(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
        }

        /// <summary>
        /// Returns the parameter t along the line from (f, g) to (h, i) where it meets the line
        /// through (a, c) and (d, e). t is not limited to [0, 1], and parallel lines give
        /// PositiveInfinity. Example: for (0,0)-(0,2) against (-1,1)-(1,1), num4 = -4 and the
        /// numerator is -2, so t = 0.5, the point (0,1).
        /// </summary>
        internal static double Fxro(double a, double c, double d, double e, double f, double g, double h, double i)
        {
            var num1 = d - a;
            var num2 = h - f;
            var num3 = e - c;
            var num4 = (i - g) * num1 - num2 * num3;
            return num4 == 0.0 ? double.PositiveInfinity : (num1 * (c - g) - num3 * (a - f)) / num4;
        }
        
        /// <summary>
        /// The crossing from rect.Oxrk is kept as it is when its x or y lies at least radius away
        /// from the box's corners.
        /// </summary>
        internal static PointD? Lxr5(PointD p1, PointD p2, GxoV p, double radius)
        {
            var rect = mxor.cxoI(p);
            var point = rect.Oxrk(p1, p2);

            if (point.HasValue)
            {
                var pointValue = point.Value;
                if (pointValue.X >= rect.X + radius && pointValue.X <= rect.X + rect.Width - radius)
                {
                    return pointValue;
                }

                if (pointValue.Y >= rect.Y + radius && pointValue.Y <= rect.Y + rect.Height - radius)
                {
                    return pointValue;
                }

                // Otherwise the corner circle's center is chosen from the half of the box the
                // point lies in. The line is then intersected with that circle the same way exrl
                // does it. Example: box (0,0,10,10), radius 2 and point (0.5, 9) give center (2,
                // 8).
                if (rect.Width >= radius * 2.0 && rect.Height >= radius * 2.0)
                {
                    var flag1 = pointValue.X < rect.X + rect.Width * 0.5;
                    var flag2 = pointValue.Y < rect.Y + rect.Height * 0.5;
                    var x = flag1 ? rect.X + radius : rect.X + rect.Width - radius;
                    var y = flag2 ? rect.Y + radius : rect.Y + rect.Height - radius;

                    var num1 = x;
                    var num2 = y;
                    var num3 = p2.X - p1.X;
                    var num4 = p2.Y - p1.Y;
                    var num5 = p1.X - num1;
                    var num6 = p1.Y - num2;
                    var num7 = num5 + num3;
                    var num8 = num6 + num4;
                    var num9 = radius;
                    var num10 = num3 * num3 + num4 * num4;
                    var num11 = num5 * num8 - num7 * num6;
                    var num12 = num9 * num9 * num10 - num11 * num11;
                    if (num12 >= 0.0)
                    {
                        var num13 = Math.Sqrt(num12);
                        return new PointD(num1 + (num11 * num4 + num3 * num13) / num10, num2 + (-num11 * num3 + num4 * num13) / num10);
                    }
                }
            }

            // Reached when Oxrk gives no point, the box is under two radii wide or high, or the
            // corner circle is missed. mxdg's result is a parameter along p1→p2.
            var num = dxfu.mxLl(rect.X, rect.Y, rect.Width, rect.Height, radius).mxdg(p1, p2, 0.5);
            return num < double.PositiveInfinity ? new PointD(p1.X + (p2.X - p1.X) * num, p1.Y + (p2.Y - p1.Y) * num) : null;
        }

        /// <summary>
        /// Tests whether p lies inside node's box with corners rounded by epsilon, edges included.
        /// </summary>
        internal static bool Gxr4(PointD p, GxoV node, double epsilon)
        {
            double x = node.X;
            double y = node.Y;
            double width = node.Width;
            double height = node.Height;
            if (p.X < x || p.Y < y || p.X > x + width || p.Y > y + height)
            {
                return false;
            }

            if (p.X >= x + epsilon && p.X <= x + width - epsilon)
            {
                return true;
            }

            if (p.Y >= y + epsilon && p.Y <= y + height - epsilon)
            {
                return true;
            }

            // In a corner zone the point must be within epsilon of that corner circle's center.
            // Example: box (0,0,10,10), epsilon 2 and point (0.5, 0.5) give center (2,2) and
            // distance² 4.5 > 4, so the result is false.
            if (width >= epsilon * 2.0 && height >= epsilon * 2.0)
            {
                double num5 = p.X - ((p.X < x + width * 0.5) ? (x + epsilon) : (x + width - epsilon));
                double num6 = p.Y - ((p.Y < y + height * 0.5) ? (y + epsilon) : (y + height - epsilon));
                return num5 * num5 + num6 * num6 <= epsilon * epsilon;
            }

            return dxfu.mxLl(x, y, width, height, epsilon).bxdD(p);
        }
        
        /// <summary>
        /// Works like Gxr4 with extra tolerance: the box check is widened by adjustment, and the
        /// corner radius becomes epsilon + adjustment.
        /// </summary>
        internal static bool Nxr9(PointD p, GxoV node, double epsilon, double adjustment)
        {
            double x = node.X;
            double y = node.Y;
            double width = node.Width;
            double height = node.Height;
            if (p.X < x - adjustment || p.Y < y - adjustment || p.X > x + width + adjustment || p.Y > y + height + adjustment)
            {
                return false;
            }

            // These band checks ignore adjustment. A point up to adjustment outside an edge, but
            // between the corner zones, still counts as inside.
            if (p.X >= x + epsilon && p.X <= x + width - epsilon)
            {
                return true;
            }

            if (p.Y >= y + epsilon && p.Y <= y + height - epsilon)
            {
                return true;
            }

            if (width >= epsilon * 2.0 && height >= epsilon * 2.0)
            {
                double num5 = p.X - ((p.X < x + width * 0.5) ? (x + epsilon) : (x + width - epsilon));
                double num6 = p.Y - ((p.Y < y + height * 0.5) ? (y + epsilon) : (y + height - epsilon));
                return num5 * num5 + num6 * num6 <= (epsilon + adjustment) * (epsilon + adjustment);
            }

            var rect = dxfu.mxLl(x, y, width, height, epsilon);
            return rect.Nxds(p, adjustment);
        }
        
        /// <summary>
        /// Linear interpolation: factor 0 gives (x, y) and 1 gives (x2, y2). Factor 0.25 between
        /// (0,0) and (8,4) gives (2,1), and factors outside [0, 1] extrapolate. The divisor equals
        /// 1 apart from rounding.
        /// </summary>
        internal static PointD UxrQ(double x, double y, double x2, double y2, double factor)
        {
            double x3 = ((1.0 - factor) * x + factor * x2) / (factor + (1.0 - factor));
            double y3 = ((1.0 - factor) * y + factor * y2) / (factor + (1.0 - factor));
            return new PointD(x3, y3);
        }
        
        internal static PointD FxrC(PointD p1, PointD p2, double factor)
        {
            return UxrQ(p1.X, p1.Y, p2.X, p2.Y, factor);
        }
    }
}
