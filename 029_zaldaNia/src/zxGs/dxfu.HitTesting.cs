/*
 * Hit-testing for the path: it checks whether its outline meets another path, an area or a
 * geometry, whether a point lies on it, and where a given cubic Bezier curve crosses it. Each walk
 * reads the hxL6 commands up to SxL2, while a running index takes coordinates from GxLi: two for
 * MoveTo and LineTo, four for QuadTo, six for CubicTo and none for Close. Every branch must
 * consume exactly its share, or all later segments are misread. Quadratic segments are raised to
 * cubic form so one set of recursive subdivision helpers (dxLc, DxLw, HxLg, vxLS) can handle every
 * curve. Straight edges against a cubic can instead be solved analytically through
 * LineCrossingParameter and SolveCubic. dxLc, DxLw and vxLS report a miss as positive infinity,
 * while LineCrossingParameter and SolveCubic report it as NaN.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;
using static System.Math;

namespace zxGs {
    /// <summary>
    /// Represents a path. The path consists of line segments which are specified as straight lines between two endpoints. In addition to line segments, paths can consist of quadratic and cubic <a href="https://en.wikipedia.org/wiki/B%C3%A9zier_curve">Bezier curves</a> for creating smooth outlines.
    /// </summary>
    public sealed partial class dxfu : ICloneable {
        /// <summary>
        /// Visits only this path's on-curve points: the MoveTo point of each sub-path, once, at the
        /// first drawing command after it, and the end point of each LineTo, QuadTo and CubicTo.
        /// Control points are skipped by moving coordIndex past them. It returns true at the first
        /// point that mxor.qxoD accepts for the rectangle's four values and that other.Sxdn accepts
        /// within epsilon, and false after the walk. A MoveTo with no drawing command after it is
        /// never checked, and Close checks nothing.
        /// </summary>
        private bool DxdY([Fxfb] dxfu other, zaldaNia.Geometry.RectD rect, double epsilon) {
            double rectX = rect.X;
            double rectY = rect.Y;
            double rectWidth = rect.Width;
            double rectHeight = rect.Height;
            double startX = 0.0;
            double startY = 0.0;
            bool started = false;
            int coordIndex = 0;
            for (int i = 0; i < SxL2; i++) {
                Ex5H command = hxL6[i];
                switch (command) {
                case Ex5H.CubicTo: {
                        // Every MoveTo resets started, so the sub-path's start point is tested
                        // exactly once, before the first segment end; the LineTo and QuadTo
                        // branches repeat this same guard.
                        if (!started) {
                            started = true;
                            if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, startX, startY) && other.Sxdn(startX, startY, epsilon)) {
                                return true;
                            }
                        }

                        // Skips both control points (four values), so the next two reads are the
                        // segment's end point.
                        coordIndex += 4;
                        double x = GxLi[coordIndex++];
                        double y = GxLi[coordIndex++];
                        if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, x, y) && other.Sxdn(x, y, epsilon)) {
                            return true;
                        }

                        break;
                    }

                // Only records the start point; it is tested when a drawing command follows, so a
                // lone MoveTo contributes no point.
                case Ex5H.MoveTo:
                    startX = GxLi[coordIndex++];
                    startY = GxLi[coordIndex++];
                    started = false;
                    break;
                case Ex5H.LineTo: {
                        if (!started) {
                            started = true;
                            if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, startX, startY) && other.Sxdn(startX, startY, epsilon)) {
                                return true;
                            }
                        }

                        double x = GxLi[coordIndex++];
                        double y = GxLi[coordIndex++];
                        if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, x, y) && other.Sxdn(x, y, epsilon)) {
                            return true;
                        }

                        break;
                    }

                case Ex5H.QuadTo: {
                        if (!started) {
                            started = true;
                            if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, startX, startY) && other.Sxdn(startX, startY, epsilon)) {
                                return true;
                            }
                        }

                        // Skips the single control point (two values).
                        coordIndex += 2;
                        double x = GxLi[coordIndex++];
                        double y = GxLi[coordIndex++];
                        if (mxor.qxoD(rectX, rectY, rectWidth, rectHeight, x, y) && other.Sxdn(x, y, epsilon)) {
                            return true;
                        }

                        break;
                    }

                case Ex5H.Close:
                    break;
                // A command value outside the five handled ones ends the walk with an exception
                // instead of letting coordIndex drift out of step.
                default:
                    throw new Exception("Bad type!");
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the outline of this path meets the outline of other.
        /// </summary>
        /// <param name="other">The other path.</param>
        /// <param name="flatness">The flatness to use for approximating bezier curves in paths.</param>
        /// <returns>Whether a segment of this path meets the outline of other.</returns>
        public bool dxdt([Fxfb] dxfu other, double flatness = 0.5) {
            // Roles are swapped when other has the larger Count, so the loop below walks the path
            // whose Count is not smaller and searches other for each of its segments. The strict
            // comparison keeps equal counts from recursing forever.
            if (other.Count > Count) {
                return other.dxdt(this, flatness);
            }

            // A path compared with itself skips all geometry and returns the negation of rxLO().
            if (ReferenceEquals(this, other)) {
                return !rxLO();
            }

            // Cheap rejections come first: bounds for which vxrX() holds, or bounds that fail Pxrv
            // against the other path's bounds, give false without touching any segment.
            zaldaNia.Geometry.RectD bounds = YxdT(flatness);
            if (bounds.vxrX()) {
                return false;
            }

            zaldaNia.Geometry.RectD otherBounds = other.YxdT(flatness);
            if (!bounds.Pxrv(otherBounds)) {
                return false;
            }

            // The current point starts at the origin, so segments before any MoveTo are measured
            // from (0, 0).
            double currentX = 0;
            double currentY = 0;
            double startX = 0;
            double startY = 0;
            int coordIndex = 0;
            int i = 0;
            for (;
                i < SxL2; i++) {
                Ex5H command = hxL6[i];
                switch (command) {
                case Ex5H.MoveTo:
                    currentX = startX = GxLi[coordIndex++];
                    currentY = startY = GxLi[coordIndex++];
                    break;
                case Ex5H.LineTo:
                    // C# evaluates arguments left to right. The first two arguments therefore
                    // still carry the old current point, while the third and fourth read the new
                    // end point and store it; reordering them would test the wrong segment. Any
                    // finite result from KxdS counts as a hit.
                    if (other.KxdS(currentX, currentY, currentX = GxLi[coordIndex++], currentY = GxLi[coordIndex++], flatness) < double.PositiveInfinity) {
                        return true;
                    }

                    break;
                case Ex5H.QuadTo: {
                        double x0 = currentX;
                        double y0 = currentY;
                        double controlX = GxLi[coordIndex++];
                        double controlY = GxLi[coordIndex++];
                        // Degree elevation: a quadratic with control point C becomes a cubic whose
                        // control points lie two thirds of the way from each end toward C. For
                        // example, ends (0,0) and (3,0) with C at (1.5,3) give (1,2) and (2,2), so
                        // Exdu only ever sees cubic form.
                        double x1 = x0 * 0.33333333 + controlX * 0.66666666;
                        double y1 = y0 * 0.33333333 + controlY * 0.66666666;
                        double x3 = currentX = GxLi[coordIndex++];
                        double y3 = currentY = GxLi[coordIndex++];
                        double x2 = x3 * 0.33333333 + controlX * 0.66666666;
                        double y2 = y3 * 0.33333333 + controlY * 0.66666666;
                        // With exact and last both false, Exdu uses subdivision for every outline
                        // segment and returns the smallest parameter; here only whether that value
                        // is finite matters.
                        if (other.Exdu(x0, y0, x1, y1, x2, y2, x3, y3, flatness, false, false) < double.PositiveInfinity) {
                            return true;
                        }

                        break;
                    }

                case Ex5H.CubicTo: {
                        double x0 = currentX;
                        double y0 = currentY;
                        double x1 = GxLi[coordIndex++];
                        double y1 = GxLi[coordIndex++];
                        double x2 = GxLi[coordIndex++];
                        double y2 = GxLi[coordIndex++];
                        double x3 = currentX = GxLi[coordIndex++];
                        double y3 = currentY = GxLi[coordIndex++];
                        if (other.Exdu(x0, y0, x1, y1, x2, y2, x3, y3, flatness, false, false) < double.PositiveInfinity) {
                            return true;
                        }

                        break;
                    }

                case Ex5H.Close:
                    // Tests the closing edge from the current point back to the sub-path start;
                    // the assignments inside the argument list move the current point there after
                    // the old value has been passed.
                    if (other.KxdS(currentX, currentY, currentX = startX, currentY = startY, flatness) < double.PositiveInfinity) {
                        return true;
                    }

                    break;
                default:
                    throw new Exception("Bad type!");
                }
            }

            return false;
        }

        /// <summary>
        /// Finds where the given cubic Bezier curve meets the outline of this path.
        /// </summary>
        /// <param name="fromX">The X coordinate of the start of the curve.</param>
        /// <param name="fromY">The Y coordinate of the start of the curve.</param>
        /// <param name="control1X">The X coordinate of the first control point.</param>
        /// <param name="control1Y">The Y coordinate of the first control point.</param>
        /// <param name="control2X">The X coordinate of the second control point.</param>
        /// <param name="control2Y">The Y coordinate of the second control point.</param>
        /// <param name="toX">The X coordinate of the end of the curve.</param>
        /// <param name="toY">The Y coordinate of the end of the curve.</param>
        /// <param name="epsilon">The tolerance to use.</param>
        /// <param name="exact">Whether straight segments are intersected by solving the cubic equation.</param>
        /// <param name="last">Whether the largest instead of the smallest value is wanted, together with exact.</param>
        /// <returns>The smallest (or largest) parameter value found; an infinite value if the curve does not meet the outline.</returns>
        internal double Exdu(double fromX, double fromY, double control1X, double control1Y, double control2X, double control2Y, double toX, double toY, double epsilon, bool exact = false, bool last = false) {
            // The outline's current point begins at the origin and is advanced by every segment,
            // so each segment is tested from where the previous one ended.
            double currentX = 0.0;
            double currentY = 0.0;
            double startX = 0.0;
            double startY = 0.0;
            // Only exact together with last searches for the largest parameter; every other
            // combination searches for the smallest, so last has no effect when exact is false. In
            // largest mode the result starts at negative infinity and is returned unchanged when
            // nothing is hit.
            bool findMinimum = !exact || !last;
            double result = findMinimum ? double.PositiveInfinity : double.NegativeInfinity;
            int coordIndex = 0;
            for (int i = 0; i < SxL2; ++i) {
                Ex5H command = hxL6[i];
                switch (command) {
                case Ex5H.MoveTo:
                    currentX = startX = GxLi[coordIndex++];
                    currentY = startY = GxLi[coordIndex++];
                    break;
                case Ex5H.LineTo: {
                        double value;
                        if (!exact) {
                            // Subdivision over the full range 0 to 1 with depth 10. A miss comes
                            // back as positive infinity, which passes the NaN check below but
                            // never beats the running minimum.
                            value = dxLc(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, currentX, currentY,
                                // end point of the segment
                                currentX = GxLi[coordIndex++], currentY = GxLi[coordIndex++], 0.0, 1.0, 10, epsilon);
                        }
                        else {
                            // Analytic solve against the straight edge, where a miss is NaN. As
                            // elsewhere, the old current point is passed before the assignments
                            // store the new one.
                            value = LineCrossingParameter(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, currentX, currentY,
                                // end point of the segment
                                currentX = GxLi[coordIndex++], currentY = GxLi[coordIndex++], last);
                        }

                        // Filters the NaN that LineCrossingParameter returns for a miss, so only
                        // real crossing parameters take part in the minimum or maximum.
                        if (!double.IsNaN(value)) {
                            if (findMinimum ? value < result : value > result) {
                                result = value;
                            }
                        }

                        break;
                    }

                case Ex5H.QuadTo: {
                        double segmentX0 = currentX;
                        double segmentY0 = currentY;
                        double controlX = GxLi[coordIndex++];
                        double controlY = GxLi[coordIndex++];
                        double segmentX1 = segmentX0 * 0.33333333 + controlX * 0.66666666;
                        double segmentY1 = segmentY0 * 0.33333333 + controlY * 0.66666666;
                        double segmentX3 = currentX = GxLi[coordIndex++];
                        double segmentY3 = currentY = GxLi[coordIndex++];
                        double segmentX2 = segmentX3 * 0.33333333 + controlX * 0.66666666;
                        double segmentY2 = segmentY3 * 0.33333333 + controlY * 0.66666666;
                        // Curved outline segments always use curve-against-curve subdivision, even
                        // when exact is set. The given curve is passed first, so the t that
                        // comes back is measured along the given curve.
                        double value = DxLw(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, segmentX0, segmentY0, segmentX1, segmentY1, segmentX2, segmentY2, segmentX3, segmentY3, 0.0, 1.0, 10, epsilon);
                        // DxLw signals a miss with positive infinity; filtering it here keeps it
                        // from becoming the result in largest mode.
                        if (value < double.PositiveInfinity) {
                            if (findMinimum ? value < result : value > result) {
                                result = value;
                            }
                        }

                        break;
                    }

                case Ex5H.CubicTo: {
                        double segmentX0 = currentX;
                        double segmentY0 = currentY;
                        double segmentX1 = GxLi[coordIndex++];
                        double segmentY1 = GxLi[coordIndex++];
                        double segmentX2 = GxLi[coordIndex++];
                        double segmentY2 = GxLi[coordIndex++];
                        double segmentX3 = currentX = GxLi[coordIndex++];
                        double segmentY3 = currentY = GxLi[coordIndex++];
                        double value = DxLw(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, segmentX0, segmentY0, segmentX1, segmentY1, segmentX2, segmentY2, segmentX3, segmentY3, 0.0, 1.0, 10, epsilon);
                        if (value < double.PositiveInfinity) {
                            if (findMinimum ? value < result : value > result) {
                                result = value;
                            }
                        }

                        break;
                    }

                case Ex5H.Close: {
                        // The closing edge runs from the current point to the sub-path start and
                        // is handled like LineTo: by the analytic solve when exact is set, by
                        // subdivision otherwise.
                        double value = exact ? LineCrossingParameter(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, currentX, currentY, currentX = startX, currentY = startY,
                                // back to the start of the sub-path
                                last) : dxLc(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, currentX, currentY,
                                // back to the start of the sub-path
                                currentX = startX, currentY = startY, 0.0, 1.0, 10, epsilon);
                        if (!double.IsNaN(value)) {
                            if (findMinimum ? value < result : value > result) {
                                result = value;
                            }
                        }

                        break;
                    }

                default:
                    throw new Exception("Bad type!");
                }
            }

            return result;
        }

        /// <summary>
        /// Turns the crossing of a cubic with the segment's line into a root search. Each control
        /// point is replaced by its signed perpendicular offset from the line, sin(-angle)·(x -
        /// lineStartX) + cos(-angle)·(y - lineStartY), so the curve meets the line where that cubic
        /// in t is zero. SolveCubic finds the smallest or largest such t in 0 to 1, depending on
        /// last. The point at t is then computed with wxd2 and passed with the segment ends to
        /// Oxrf.yxrZ, with a fixed tolerance of 0.1. If yxrZ rejects it, NaN is returned; skipCheck
        /// returns the root without that test.
        /// </summary>
        private double LineCrossingParameter(double fromX, double fromY, double control1X, double control1Y, double control2X, double control2Y, double toX, double toY, double lineStartX, double lineStartY, double lineEndX, double lineEndY, bool last, bool skipCheck = false) {
            // Example: a horizontal segment from (0,0) to (10,0) gives angle 0, sin 0 and cos 1,
            // so each y value below is simply the control point's own y coordinate.
            double angle = Atan2(lineEndY - lineStartY, lineEndX - lineStartX);
            double cos = Cos(-angle);
            double sin = Sin(-angle);
            // offset subtracts the rotated y of the line start, so any point on the line maps to
            // 0.
            double offset = -lineStartX * sin + cos * -lineStartY;
            double y0 = sin * fromX + cos * fromY + offset;
            double y1 = sin * control1X + cos * control1Y + offset;
            double y2 = sin * control2X + cos * control2Y + offset;
            double y3 = sin * toX + cos * toY + offset;
            double t = SolveCubic(y0, y1, y2, y3, last);
            if (double.IsNaN(t)) {
                return double.NaN;
            }

            if (skipCheck) {
                return t;
            }

            zaldaNia.Geometry.PointD point = wxd2(fromX, fromY, control1X, control1Y, control2X, control2Y, toX, toY, t);
            if (!Oxrf.yxrZ(lineStartX, lineStartY, lineEndX, lineEndY, point.X, point.Y, 0.1)) {
                return double.NaN;
            }

            return t;
        }

        private static bool IsInUnitInterval(double value) {
            // The interval is closed, so roots at exactly 0 or 1 count; NaN fails both comparisons
            // and is rejected.
            return 0 <= value && value <= 1;
        }

        /// <summary>
        /// Returns the real cube root of the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The real cube root.</returns>
        private static double CubeRoot(double value) {
            // Pow with a negative base and a fractional exponent returns NaN, so the sign is
            // removed first and restored afterwards: -8 gives -2.
            return value < 0 ? -Pow(-value, 1.0 / 3.0) : Pow(value, 1.0 / 3.0);
        }

        /// <summary>
        /// Finds a root in [0, 1] of the cubic Bezier polynomial whose Bernstein coefficients are
        /// the four values, or NaN if there is none. When several roots fall in the interval,
        /// largest selects the greatest, otherwise the smallest is kept; the one-real-root branch
        /// has only one candidate.
        /// </summary>
        private static double SolveCubic(double p0, double p1, double p2, double p3, bool largest) {
            // These are the power-basis coefficients of p0(1-t)³ + 3p1·t(1-t)² + 3p2·t²(1-t) +
            // p3·t³.
            double quadratic = 3 * p0 + 3 * p2 - 6 * p1;
            double linear = 3 * p1 - 3 * p0;
            double constant = p0;
            double cubic = -p0 + 3 * p1 - 3 * p2 + p3;
            // Near-zero leading terms fall back to a quadratic or linear equation, using a fixed
            // 0.000001 threshold. When all non-constant terms vanish, the polynomial is constant
            // and NaN is returned, even if it is zero everywhere.
            if (Abs(cubic) < 0.000001) {
                if (Abs(quadratic) < 0.000001) {
                    if (Abs(linear) < 0.000001) {
                        return double.NaN;
                    }

                    // Example: values -1, -1/3, 1/3 and 1 give cubic 0, quadratic 0, linear 2 and
                    // constant -1, so the root is 0.5.
                    double linearRoot = -constant / linear;
                    if (IsInUnitInterval(linearRoot)) {
                        return linearRoot;
                    }

                    return double.NaN;
                }

                // A negative discriminant makes Sqrt return NaN; both roots are then NaN, both
                // fail IsInUnitInterval, and the result stays NaN.
                double quadraticDiscriminant = Sqrt(linear * linear - 4 * quadratic * constant);
                double root1 = (quadraticDiscriminant - linear) / (2 * quadratic);
                double root2 = (-linear - quadraticDiscriminant) / (2 * quadratic);
                double result = double.NaN;
                if (IsInUnitInterval(root1)) {
                    result = root1;
                }

                if (IsInUnitInterval(root2)) {
                    if (double.IsNaN(result)) {
                        result = root2;
                    }
                    else {
                        result = largest ? Max(result, root2) : Min(result, root2);
                    }
                }

                return result;
            }

            // Dividing by the leading coefficient gives the monic cubic t³ + a·t² + b·t + c, where
            // a, b and c are quadratic, linear and constant.
            quadratic /= cubic;
            linear /= cubic;
            constant /= cubic;
            // Substituting t = s - a/3 removes the square term and leaves s³ + p·s + q, with p =
            // reducedLinear and q = reducedConstant; every root found below is shifted back by
            // a/3.
            double reducedLinear = (3 * linear - quadratic * quadratic) / 3;
            double thirdLinear = reducedLinear / 3;
            double reducedConstant = (2 * quadratic * quadratic * quadratic - 9 * quadratic * linear + 27 * constant) / 27;
            double halfConstant = reducedConstant / 2;
            // The sign of (q/2)² + (p/3)³ chooses the method: negative means three distinct real
            // roots, near zero a repeated root, positive a single real root.
            double discriminant = halfConstant * halfConstant + thirdLinear * thirdLinear * thirdLinear;
            // Trigonometric form: with r = sqrt((-p/3)³), each root is 2·cbrt(r)·cos of one third
            // of phi plus an angle offset. This branch is reached only when p is negative, so the
            // square root is real.
            if (discriminant < 0) {
                double negativeThird = -reducedLinear / 3;
                double radius = Sqrt(negativeThird * negativeThird * negativeThird);
                double cosPhi = -reducedConstant / (2 * radius);
                // Rounding can push the ratio slightly outside [-1, 1], where Acos would return
                // NaN; clamping keeps all three roots defined.
                if (cosPhi < -1) {
                    cosPhi = -1;
                }
                else if (cosPhi > 1) {
                    cosPhi = 1;
                }

                double phi = Acos(cosPhi);
                double factor = 2 * CubeRoot(radius);
                double shift = quadratic / 3;
                double root1 = factor * Cos(phi / 3) - shift;
                double root2 = factor * Cos((phi + 12.566370614359172) / 3) - shift;
                double root3 = factor * Cos((phi + 25.132741228718345) / 3) - shift;
                double result = double.NaN;
                if (IsInUnitInterval(root1)) {
                    result = root1;
                }

                if (IsInUnitInterval(root2)) {
                    if (double.IsNaN(result)) {
                        result = root2;
                    }
                    else {
                        result = largest ? Max(result, root2) : Min(result, root2);
                    }
                }

                if (IsInUnitInterval(root3)) {
                    if (double.IsNaN(result)) {
                        result = root3;
                    }
                    else {
                        result = largest ? Max(result, root3) : Min(result, root3);
                    }
                }

                return result;
            }

            // Near-zero discriminant: the roots are 2u - a/3 and -u - a/3 with u = cbrt(-q/2).
            // Both branches of the conditional give that same u, because CubeRoot is odd.
            if (Abs(discriminant) < 0.000001) {
                double cubeRoot = halfConstant < 0 ? CubeRoot(-halfConstant) : -CubeRoot(halfConstant);
                double shift = quadratic / 3;
                double root1 = 2 * cubeRoot - shift;
                double root2 = -cubeRoot - shift;
                double result = double.NaN;
                if (IsInUnitInterval(root1)) {
                    result = root1;
                }

                if (IsInUnitInterval(root2)) {
                    if (double.IsNaN(result)) {
                        result = root2;
                    }
                    else {
                        result = largest ? Max(result, root2) : Min(result, root2);
                    }
                }

                return result;
            }

            // Cardano's formula gives the single real root cbrt(sqrt(D) - q/2) - cbrt(sqrt(D) +
            // q/2) - a/3, so largest has no effect here.
            double sqrtDiscriminant = Sqrt(discriminant);
            double first = CubeRoot(sqrtDiscriminant - halfConstant);
            double second = CubeRoot(sqrtDiscriminant + halfConstant);
            double cardanoRoot = first - second - quadratic / 3;
            if (IsInUnitInterval(cardanoRoot)) {
                return cardanoRoot;
            }

            return double.NaN;
        }

        /// <summary>
        /// Finds where a cubic meets the given line by recursive subdivision, returning a parameter
        /// within the caller's range tStart to tEnd. Each call pads the control box by epsilon and
        /// returns positive infinity when mxor.Gxos rejects the box against the line. A piece that
        /// is flat, or reached at the depth limit, is replaced by its chord, and the value from
        /// lxLd is mapped into the range. Otherwise the curve is split at t = 0.5 and the first
        /// half is searched before the second, so hits in earlier halves win.
        /// </summary>
        internal static double dxLc(
            // start
            double x0, double y0,
            // control point 1
            double x1, double y1,
            // control point 2
            double x2, double y2,
            // end
            double x3, double y3,
            // line start
            double lineStartX, double lineStartY,
            // line end
            double lineEndX, double lineEndY,
            // parameter range
            double tStart, double tEnd, int depth, double epsilon) {
            // A curve always lies inside the box of its four control points, so testing the padded
            // box stands in for testing the curve.
            double minX = Min(Min(x2, x3), Min(x0, x1)) - epsilon;
            double maxX = Max(Max(x2, x3), Max(x0, x1)) + epsilon;
            double minY = Min(Min(y2, y3), Min(y0, y1)) - epsilon;
            double maxY = Max(Max(y2, y3), Max(y0, y1)) + epsilon;
            if (!mxor.Gxos(minX, minY, maxX - minX, maxY - minY, lineStartX, lineStartY, lineEndX, lineEndY)) {
                return double.PositiveInfinity;
            }

            // Post-decrement: a call with depth 0 still splits, and its halves get -1 and stop.
            // Starting from 10 therefore allows 11 levels of splitting, with leaf pieces 1/2048 of
            // the original range wide.
            if (depth-- < 0) {
                return tStart + (tEnd - tStart) * lxLd(lineStartX, lineStartY, lineEndX, lineEndY, x0, y0, x3, y3);
            }

            // De Casteljau split at t = 0.5: the first half is x0, m01, m012, mid and the second
            // is mid, m123, m23, x3, and both are exact cubics.
            double m01x = (x0 + x1) * 0.5;
            double m01y = (y0 + y1) * 0.5;
            double m12x = (x1 + x2) * 0.5;
            double m12y = (y1 + y2) * 0.5;
            double m23x = (x2 + x3) * 0.5;
            double m23y = (y2 + y3) * 0.5;
            double m012x = (m01x + m12x) * 0.5;
            double m012y = (m01y + m12y) * 0.5;
            double m123x = (m12x + m23x) * 0.5;
            double m123y = (m12y + m23y) * 0.5;
            double midX = (m012x + m123x) * 0.5;
            double midY = (m012y + m123y) * 0.5;
            double chordX = x3 - x0;
            double chordY = y3 - y0;
            // Cross products with the chord: each equals that control point's distance from the
            // chord line times the chord length.
            double distance1 = Abs((x1 - x3) * chordY - (y1 - y3) * chordX);
            double distance2 = Abs((x2 - x3) * chordY - (y2 - y3) * chordX);
            // Flatness test: after dividing by the squared chord length, the summed distance
            // squared must be below 0.3·epsilon. Example: a chord 10 long with both control points
            // 0.2 off it gives (2 + 2)² = 16 against 0.5·0.3·100 = 15 for epsilon 0.5, so the
            // piece is still split. A zero-length chord never passes and keeps splitting until the
            // depth runs out.
            if ((distance1 + distance2) * (distance1 + distance2) < epsilon * 0.3 * (chordX * chordX + chordY * chordY)) {
                return tStart + (tEnd - tStart) * lxLd(lineStartX, lineStartY, lineEndX, lineEndY, x0, y0, x3, y3);
            }

            // Both halves share the reduced depth, and the range is halved at its midpoint, so
            // each result stays a parameter of the original curve.
            double firstHalf = dxLc(x0, y0, m01x, m01y, m012x, m012y, midX, midY, lineStartX, lineStartY, lineEndX, lineEndY, tStart, (tStart + tEnd) * 0.5, depth, epsilon);
            if (firstHalf < double.PositiveInfinity) {
                return firstHalf;
            }

            return dxLc(midX, midY, m123x, m123y, m23x, m23y, x3, y3, lineStartX, lineStartY, lineEndX, lineEndY, (tStart + tEnd) * 0.5, tEnd, depth, epsilon);
        }

        /// <summary>
        /// Curve-against-curve subdivision that returns a parameter on the first curve, a, within
        /// tStart to tEnd, or positive infinity. Both control boxes are padded by epsilon and
        /// checked together with mxor.Kxom, and at the depth limit lxLd is applied to the two
        /// chords. When a is flat, AxLe gets curve b and a's chord, and its value is scaled into
        /// a's range. When only b is flat, dxLc handles a against b's chord. Otherwise both curves
        /// are split, and a's second half is searched only if its first half found nothing.
        /// </summary>
        internal static double DxLw(double ax0, double ay0, double ax1, double ay1, double ax2, double ay2, double ax3, double ay3, double bx0, double by0, double bx1, double by1, double bx2, double by2, double bx3, double by3, double tStart, double tEnd, int depth, double epsilon) {
            double aMinX = Min(Min(ax2, ax3), Min(ax0, ax1)) - epsilon;
            double aMaxX = Max(Max(ax2, ax3), Max(ax0, ax1)) + epsilon;
            double aMinY = Min(Min(ay2, ay3), Min(ay0, ay1)) - epsilon;
            double aMaxY = Max(Max(ay2, ay3), Max(ay0, ay1)) + epsilon;
            double bMinX = Min(Min(bx2, bx3), Min(bx0, bx1)) - epsilon;
            double bMaxX = Max(Max(bx2, bx3), Max(bx0, bx1)) + epsilon;
            double bMinY = Min(Min(by2, by3), Min(by0, by1)) - epsilon;
            double bMaxY = Max(Max(by2, by3), Max(by0, by1)) + epsilon;
            // If either padded box misses the other, the curves cannot meet within epsilon, and
            // this branch ends.
            if (!mxor.Kxom(aMinX, aMinY, aMaxX - aMinX, aMaxY - aMinY, bMinX, bMinY, bMaxX - bMinX, bMaxY - bMinY)) {
                return double.PositiveInfinity;
            }

            // Same depth rule as dxLc. Each level splits both curves, so one depth counter covers
            // the pair rather than each curve.
            if (depth-- < 0) {
                return tStart + (tEnd - tStart) * lxLd(ax0, ay0, ax3, ay3, bx0, by0, bx3, by3);
            }

            double am01x = (ax0 + ax1) * 0.5;
            double am01y = (ay0 + ay1) * 0.5;
            double am12x = (ax1 + ax2) * 0.5;
            double am12y = (ay1 + ay2) * 0.5;
            double am23x = (ax2 + ax3) * 0.5;
            double am23y = (ay2 + ay3) * 0.5;
            double am012x = (am01x + am12x) * 0.5;
            double am012y = (am01y + am12y) * 0.5;
            double am123x = (am12x + am23x) * 0.5;
            double am123y = (am12y + am23y) * 0.5;
            double aMidX = (am012x + am123x) * 0.5;
            double aMidY = (am012y + am123y) * 0.5;
            double aChordX = ax3 - ax0;
            double aChordY = ay3 - ay0;
            double aDistance1 = Abs((ax1 - ax3) * aChordY - (ay1 - ay3) * aChordX);
            double aDistance2 = Abs((ax2 - ax3) * aChordY - (ay2 - ay3) * aChordX);
            // a is tested for flatness before b, so when both are flat the AxLe path is taken.
            if ((aDistance1 + aDistance2) * (aDistance1 + aDistance2) < epsilon * 0.3 * (aChordX * aChordX + aChordY * aChordY)) {
                return tStart + (tEnd - tStart) * AxLe(bx0, by0, bx1, by1, bx2, by2, bx3, by3, ax0, ay0, ax3, ay3, depth, epsilon);
            }

            double bm01x = (bx0 + bx1) * 0.5;
            double bm01y = (by0 + by1) * 0.5;
            double bm12x = (bx1 + bx2) * 0.5;
            double bm12y = (by1 + by2) * 0.5;
            double bm23x = (bx2 + bx3) * 0.5;
            double bm23y = (by2 + by3) * 0.5;
            double bm012x = (bm01x + bm12x) * 0.5;
            double bm012y = (bm01y + bm12y) * 0.5;
            double bm123x = (bm12x + bm23x) * 0.5;
            double bm123y = (bm12y + bm23y) * 0.5;
            double bMidX = (bm012x + bm123x) * 0.5;
            double bMidY = (bm012y + bm123y) * 0.5;
            double bChordX = bx3 - bx0;
            double bChordY = by3 - by0;
            double bDistance1 = Abs((bx1 - bx3) * bChordY - (by1 - by3) * bChordX);
            double bDistance2 = Abs((bx2 - bx3) * bChordY - (by2 - by3) * bChordX);
            if ((bDistance1 + bDistance2) * (bDistance1 + bDistance2) < epsilon * 0.3 * (bChordX * bChordX + bChordY * bChordY)) {
                // b's chord stands in for b; dxLc keeps the current range, so its result is still
                // a parameter on a.
                return dxLc(ax0, ay0, ax1, ay1, ax2, ay2, ax3, ay3, bx0, by0, bx3, by3, tStart, tEnd, depth, epsilon);
            }

            // No parameter is kept for b, so both of b's halves are paired with the same range of
            // a and the smaller value wins.
            double firstWithFirst = DxLw(ax0, ay0, am01x, am01y, am012x, am012y, aMidX, aMidY, bx0, by0, bm01x, bm01y, bm012x, bm012y, bMidX, bMidY, tStart, (tStart + tEnd) * 0.5, depth, epsilon);
            double firstWithSecond = DxLw(ax0, ay0, am01x, am01y, am012x, am012y, aMidX, aMidY, bMidX, bMidY, bm123x, bm123y, bm23x, bm23y, bx3, by3, tStart, (tStart + tEnd) * 0.5, depth, epsilon);
            double firstHalf = Min(firstWithFirst, firstWithSecond);
            if (firstHalf < double.PositiveInfinity) {
                return firstHalf;
            }

            // Reached only when a's first half has no hit, which keeps the earliest crossing along
            // a.
            double secondWithFirst = DxLw(aMidX, aMidY, am123x, am123y, am23x, am23y, ax3, ay3, bx0, by0, bm01x, bm01y, bm012x, bm012y, bMidX, bMidY, (tStart + tEnd) * 0.5, tEnd, depth, epsilon);
            double secondWithSecond = DxLw(aMidX, aMidY, am123x, am123y, am23x, am23y, ax3, ay3, bMidX, bMidY, bm123x, bm123y, bm23x, bm23y, bx3, by3, (tStart + tEnd) * 0.5, tEnd, depth, epsilon);
            return Min(secondWithFirst, secondWithSecond);
        }

        /// <summary>
        /// Tests this path against area. It returns false when the path bounds from YxdT fail Pxrv
        /// against the area's bounds from mxor.cxoI. It returns true as soon as QxLK accepts those
        /// bounds or Nxds accepts mxor.qxov(area). Otherwise the result is true only when
        /// areaBounds passes ExrU for both mxor.Rxoi and mxor.bxoA of the path bounds. The flatness
        /// is passed through to every check.
        /// </summary>
        internal bool DxLx(GxoV area, double flatness = 0.5) {
            zaldaNia.Geometry.RectD bounds = YxdT(flatness);
            zaldaNia.Geometry.RectD areaBounds = mxor.cxoI(area);
            if (!bounds.Pxrv(areaBounds)) {
                return false;
            }

            if (QxLK(areaBounds, flatness)) {
                return true;
            }

            if (Nxds(mxor.qxov(area), flatness)) {
                return true;
            }

            // The two ExrU checks act as one conjunction: the second runs only when the first
            // passes.
            if (!areaBounds.ExrU(mxor.Rxoi((GxoV)bounds), flatness)) {
                return false;
            }

            return areaBounds.ExrU(mxor.bxoA((GxoV)bounds), flatness);
        }

        /// <summary>
        /// Tests this path against geometry. The path bounds are computed with a margin of
        /// 3·epsilon + 1 and grown again by the same amount with Hxri, and Qxr2 must accept the
        /// geometry before any segment work. A positive Nxds on G3OP.J3Og(geometry) returns true;
        /// only otherwise is the geometry copied into a new dxfu through Txdb and compared with
        /// vxdF.
        /// </summary>
        internal bool vxL3(qxot geometry, double epsilon = 0.5) {
            dxfu path;
            zaldaNia.Geometry.RectD bounds = YxdT(3 * epsilon + 1);
            bounds = bounds.Hxri(3 * epsilon + 1);
            if (!bounds.Qxr2(geometry, epsilon)) {
                return false;
            }

            if (Nxds(G3OP.J3Og(geometry), epsilon)) {
                return true;
            }

            // A new path is built on every call that reaches this point, and it is used only for
            // the vxdF comparison.
            path = new dxfu(16);
            path.Txdb(geometry, true);
            return vxdF(path, epsilon);
        }

        /// <summary>
        /// Determines whether the specified point lies on the outline of this path, within the given tolerance.
        /// </summary>
        /// <param name="point">The point to check.</param>
        /// <param name="epsilon">The tolerance to use.</param>
        /// <returns>True if the point lies on the outline, false otherwise.</returns>
        public bool nxLV(zaldaNia.Geometry.PointD point, double epsilon) {
            // Walks every segment in order and returns true at the first one that the point is
            // within epsilon of. Straight edges, including the closing edge, go to Oxrf.yxrZ and
            // curves go to HxLg. Cubic segments get depth 12, and quadratic ones depth 10 after
            // being raised to cubic form. The order of case labels does not matter in C#, so
            // default sitting among them changes nothing.
            double pointX = point.X;
            double pointY = point.Y;
            double currentX = 0.0;
            double currentY = 0.0;
            double startX = 0.0;
            double startY = 0.0;
            int coordIndex = 0;
            int i = 0;
            for (;
                i < SxL2; i++) {
                Ex5H command = hxL6[i];
                switch (command) {
                case Ex5H.Close:
                    // Argument order matters: the old current point is passed first, then the
                    // assignments move it back to the sub-path start.
                    if (Oxrf.yxrZ(currentX, currentY, currentX = startX, currentY = startY, pointX, pointY, epsilon)) {
                        return true;
                    }

                    break;
                case Ex5H.CubicTo: {
                        double x0 = currentX;
                        double y0 = currentY;
                        double x1 = GxLi[coordIndex++];
                        double y1 = GxLi[coordIndex++];
                        double x2 = GxLi[coordIndex++];
                        double y2 = GxLi[coordIndex++];
                        double x3 = currentX = GxLi[coordIndex++];
                        double y3 = currentY = GxLi[coordIndex++];
                        if (HxLg(x0, y0, x1, y1, x2, y2, x3, y3, pointX, pointY, 12, epsilon)) {
                            return true;
                        }

                        break;
                    }

                case Ex5H.MoveTo:
                    currentX = startX = GxLi[coordIndex++];
                    currentY = startY = GxLi[coordIndex++];
                    break;
                default:
                    throw new Exception("Bad type!");
                case Ex5H.LineTo:
                    if (Oxrf.yxrZ(currentX, currentY, currentX = GxLi[coordIndex++], currentY = GxLi[coordIndex++], pointX, pointY, epsilon)) {
                        return true;
                    }

                    break;
                case Ex5H.QuadTo: {
                        double x0 = currentX;
                        double y0 = currentY;
                        double controlX = GxLi[coordIndex++];
                        double controlY = GxLi[coordIndex++];
                        double x1 = x0 * 0.33333333 + controlX * 0.66666666;
                        double y1 = y0 * 0.33333333 + controlY * 0.66666666;
                        double x3 = currentX = GxLi[coordIndex++];
                        double y3 = currentY = GxLi[coordIndex++];
                        double x2 = x3 * 0.33333333 + controlX * 0.66666666;
                        double y2 = y3 * 0.33333333 + controlY * 0.66666666;
                        if (HxLg(x0, y0, x1, y1, x2, y2, x3, y3, pointX, pointY, 10, epsilon)) {
                            return true;
                        }

                        break;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Recursive test of whether a point lies within epsilon of a cubic Bezier. Each side of
        /// the control box, padded by epsilon, is checked in turn, and the method returns false as
        /// soon as the point falls outside, before the remaining bounds are computed. Flat or
        /// depth-limited pieces are treated as their chord and tested with Oxrf.yxrZ. Otherwise the
        /// curve is split at t = 0.5, and the second half is searched only when the first reports
        /// no hit. Depth 12 allows 13 levels of splitting.
        /// </summary>
        internal static bool HxLg(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double pointX, double pointY, int depth, double epsilon) {
            double minX = Min(Min(x2, x3), Min(x0, x1)) - epsilon;
            if (pointX < minX) {
                return false;
            }

            double maxX = Max(Max(x2, x3), Max(x0, x1)) + epsilon;
            if (pointX > maxX) {
                return false;
            }

            double minY = Min(Min(y2, y3), Min(y0, y1)) - epsilon;
            if (pointY < minY) {
                return false;
            }

            double maxY = Max(Max(y2, y3), Max(y0, y1)) + epsilon;
            if (pointY > maxY) {
                return false;
            }

            if (depth-- < 0) {
                return Oxrf.yxrZ(x0, y0, x3, y3, pointX, pointY, epsilon);
            }

            double m01x = (x0 + x1) * 0.5;
            double m01y = (y0 + y1) * 0.5;
            double m12x = (x1 + x2) * 0.5;
            double m12y = (y1 + y2) * 0.5;
            double m23x = (x2 + x3) * 0.5;
            double m23y = (y2 + y3) * 0.5;
            double m012x = (m01x + m12x) * 0.5;
            double m012y = (m01y + m12y) * 0.5;
            double m123x = (m12x + m23x) * 0.5;
            double m123y = (m12y + m23y) * 0.5;
            double midX = (m012x + m123x) * 0.5;
            double midY = (m012y + m123y) * 0.5;
            double chordX = x3 - x0;
            double chordY = y3 - y0;
            double distance1 = Abs((x1 - x3) * chordY - (y1 - y3) * chordX);
            double distance2 = Abs((x2 - x3) * chordY - (y2 - y3) * chordX);
            if ((distance1 + distance2) * (distance1 + distance2) < epsilon * 0.3 * (chordX * chordX + chordY * chordY)) {
                return Oxrf.yxrZ(x0, y0, x3, y3, pointX, pointY, epsilon);
            }

            if (HxLg(x0, y0, m01x, m01y, m012x, m012y, midX, midY, pointX, pointY, depth, epsilon)) {
                return true;
            }

            return HxLg(midX, midY, m123x, m123y, m23x, m23y, x3, y3, pointX, pointY, depth, epsilon);
        }

        /// <summary>
        /// Recursive subdivision that returns the smallest Oxrf.MxrL value over the chords of the
        /// flat or depth-limited pieces it reaches, or positive infinity when none is reached.
        /// Unlike dxLc and HxLg, both halves are always evaluated, because the minimum is wanted
        /// rather than the first value found.
        /// </summary>
        internal static double vxLS(double x0, double y0, double x1, double y1, double x2, double y2, double x3, double y3, double pointX, double pointY, double directionX, double directionY, int depth, double epsilon) {
            double minX = Min(Min(x2, x3), Min(x0, x1)) - epsilon;
            // Each side test rejects only when the point lies beyond that side of the padded box
            // and the direction has no component toward it; a zero component counts as pointing
            // away. Example: pointX 5 with the box spanning 0 to 4 is rejected by the maxX test
            // when directionX is 0 or positive.
            if (pointX < minX && directionX <= 0) {
                return double.PositiveInfinity;
            }

            double maxX = Max(Max(x2, x3), Max(x0, x1)) + epsilon;
            if (pointX > maxX && directionX >= 0) {
                return double.PositiveInfinity;
            }

            double minY = Min(Min(y2, y3), Min(y0, y1)) - epsilon;
            if (pointY < minY && directionY <= 0) {
                return double.PositiveInfinity;
            }

            double maxY = Max(Max(y2, y3), Max(y0, y1)) + epsilon;
            if (pointY > maxY && directionY >= 0) {
                return double.PositiveInfinity;
            }

            // Cases that survive the side tests go to gxLM with the box as x, y, width and height,
            // plus the point and direction; a false result ends this branch with positive
            // infinity.
            if (!gxLM(minX, minY, maxX - minX, maxY - minY, pointX, pointY, directionX, directionY)) {
                return double.PositiveInfinity;
            }

            if (depth-- < 0) {
                return Oxrf.MxrL(x0, y0, x3, y3, pointX, pointY, directionX, directionY);
            }

            double m01x = (x0 + x1) * 0.5;
            double m01y = (y0 + y1) * 0.5;
            double m12x = (x1 + x2) * 0.5;
            double m12y = (y1 + y2) * 0.5;
            double m23x = (x2 + x3) * 0.5;
            double m23y = (y2 + y3) * 0.5;
            double m012x = (m01x + m12x) * 0.5;
            double m012y = (m01y + m12y) * 0.5;
            double m123x = (m12x + m23x) * 0.5;
            double m123y = (m12y + m23y) * 0.5;
            double midX = (m012x + m123x) * 0.5;
            double midY = (m012y + m123y) * 0.5;
            double chordX = x3 - x0;
            double chordY = y3 - y0;
            double distance1 = Abs((x1 - x3) * chordY - (y1 - y3) * chordX);
            double distance2 = Abs((x2 - x3) * chordY - (y2 - y3) * chordX);
            // Same flatness rule as dxLc: after dividing by the squared chord length, the summed
            // control distances from the chord, squared, must fall below 0.3·epsilon.
            if ((distance1 + distance2) * (distance1 + distance2) < epsilon * 0.3 * (chordX * chordX + chordY * chordY)) {
                return Oxrf.MxrL(x0, y0, x3, y3, pointX, pointY, directionX, directionY);
            }

            return Min(vxLS(x0, y0, m01x, m01y, m012x, m012y, midX, midY, pointX, pointY, directionX, directionY, depth, epsilon), vxLS(midX, midY, m123x, m123y, m23x, m23y, x3, y3, pointX, pointY, directionX, directionY, depth, epsilon));
        }
    }
}
