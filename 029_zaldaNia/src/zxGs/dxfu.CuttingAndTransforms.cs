/*
 * Edits, tests and transforms a path held as two parallel buffers: command kinds in hxL6 (SxL2
 * used) and coordinates in GxLi (dxLv used). The walking loops read two coordinates for MoveTo and
 * LineTo, four for QuadTo, six for CubicTo and none for Close, so the two counts must stay in step
 * with each other. Cursor-based cuts (uxLb, JxLG) rewrite these counts and bump the KxLH counter,
 * stamping it into the cursor they were given. Rectangle hit tests and the static cubic helpers
 * flatten curves by midpoint subdivision, while the transforms rewrite coordinates and copy
 * commands unchanged.
 */
using System;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zxGs
{
    public sealed partial class dxfu : System.ICloneable
    {
        /// <summary>
        /// Drops everything after the cursor's position, keeping the path up to it; a cursor from
        /// another path is rejected.
        /// </summary>
        public void uxLb([Fxfb] dxfu.kx5y cursor)
        {
            if (null == cursor)
                throw new System.ArgumentNullException("cursor");
            if (cursor.gx5i != this)
                throw new System.ArgumentException("The cursor doesn't belong to this path.", "cursor");
            // bx5Z runs before any index is read, so every branch below sees the cursor's indices
            // after that call.
            cursor.bx5Z();
            // A cursor at or past the last command leaves nothing to cut; it returns without
            // restamping the cursor.
            if (cursor.Ax5v >= SxL2)
                return;
            if (cursor.Ax5v < 0)
            {
                // A negative command index is handed to gxd7 instead of being truncated.
                gxd7();
            }
            else
            {
                // Ox5l may move the cursor; its indices after the call become the new counts, and
                // these saved values are put back afterwards so the caller's cursor stays where it
                // was.
                int num1 = cursor.Ax5v;
                int num2 = cursor.Dx52;
                if (cursor.Ox5l())
                {
                    // We increment KxLH by 1 to mark all previously captured cursors invalid.
                    KxLH++;
                    // Only the used counts shrink; the arrays keep their length, so dropped
                    // entries are still present but ignored (ExLR can trim them).
                    SxL2 = cursor.Ax5v;
                    dxLv = cursor.Dx52;
                }
                cursor.Ax5v = num1;
                cursor.Dx52 = num2;
            }
            // Restamping with the new KxLH keeps this one cursor current while older cursors now
            // hold a stale value.
            cursor.ox56 = KxLH;
        }

        /// <summary>
        /// Shrinks each buffer to exactly its used count; a buffer already that short is left as
        /// is. For example, with dxLv = 6 and GxLi.Length = 16, GxLi becomes a fresh 6-element
        /// copy.
        /// </summary>
        public void ExLR()
        {
            if (dxLv < GxLi.Length)
            {
                double[] numArray = new double[dxLv];
                Array.Copy((Array) GxLi, 0, (Array) numArray, 0, dxLv);
                GxLi = numArray;
            }
            if (SxL2 >= hxL6.Length)
                return;
            Ex5H[] hxL4 = new Ex5H[SxL2];
            Array.Copy((Array) hxL6, 0, (Array) hxL4, 0, SxL2);
            hxL6 = hxL4;
        }

        /// <summary>
        /// Drops everything before the cursor and restarts the path at the cursor's current point
        /// with a MoveTo, so the remaining segments begin where the cursor stands.
        /// </summary>
        public void JxLG([Fxfb] dxfu.kx5y cursor)
        {
            if (null == cursor)
                throw new System.ArgumentNullException("cursor");
            if (cursor.gx5i != this)
                throw new System.ArgumentException("The cursor doesn't belong to this path.", "cursor");
            cursor.bx5Z();
            // At index 0 nothing precedes the cursor, so the path is unchanged.
            if (cursor.Ax5v <= 0)
                return;
            if (cursor.Ax5v > SxL2)
            {
                gxd7();
            }
            else
            {
                // lx54 fills the current point before Ox5l is called, so the new MoveTo uses the
                // point the cursor stood on.
                double[] _point = new double[2];
                cursor.lx54(_point);
                if (!cursor.Ox5l())
                {
                    // When Ox5l returns false, only a single MoveTo survives, using one command
                    // and two coordinates.
                    SxL2 = 1;
                    dxLv = 2;
                }
                else
                {
                    // Commands from the cursor on slide down to index 1, leaving slot 0 for the
                    // MoveTo. For example, SxL2 = 5 and Ax5v = 3: commands 3 and 4 move to 1 and
                    // 2, and SxL2 becomes 5 − 2 = 3.
                    Array.Copy((Array)hxL6, cursor.Ax5v, (Array)hxL6, 1, SxL2 - cursor.Ax5v);
                    SxL2 -= cursor.Ax5v - 1;
                    // Coordinates shift the same way into index 2, so slots 0 and 1 can take the
                    // MoveTo point.
                    Array.Copy((Array)GxLi, cursor.Dx52, (Array)GxLi, 2, dxLv - cursor.Dx52);
                    dxLv -= cursor.Dx52 - 2;
                }
                // Bumping KxLH invalidates every other cursor on this path, because the indices
                // they hold no longer point to the same commands.
                KxLH++;
                hxL6[0] = Ex5H.MoveTo;
                GxLi[0] = _point[0];
                GxLi[1] = _point[1];
            }
            cursor.ox56 = KxLH;
            // After restamping, the cursor is reset with lx5r and advanced once with Ox5l against
            // the rewritten path.
            cursor.lx5r();
            cursor.Ox5l();
        }

        /// <summary>
        /// Tests a rectangle against (x1, y1) paired with (x2, y2). The early rejections compare x2
        /// and y2 only with zero, so they act as a direction from (x1, y1), not a second point.
        /// </summary>
        internal static bool gxLM(double px, double py, double width, double height, double x1, double y1, double x2, double y2)
        {
            if (mxor.qxoD(px, py, width, height, x1, y1))
                return true;
            // If the start lies left of the rectangle and the direction does not point right, the
            // two cannot meet; the next three checks do the same for the other sides.
            if (x1 < px && x2 <= 0.0)
                return false;
            if (x1 > px + width && x2 >= 0.0)
                return false;
            if (y1 < py && y2 <= 0.0)
                return false;
            if (y1 > py + height && y2 >= 0.0)
                return false;
            // Each of the four edges is tried in turn; MxrL returning anything below +∞ counts as
            // a hit.
            if (Oxrf.MxrL(px, py, px + width, py, x1, y1, x2, y2) < double.PositiveInfinity)
                return true;
            if (Oxrf.MxrL(px, py, px, py + height, x1, y1, x2, y2) < double.PositiveInfinity)
                return true;
            if (Oxrf.MxrL(px + width, py, px + width, py + height, x1, y1, x2, y2) < double.PositiveInfinity)
                return true;
            return Oxrf.MxrL(px, py + height, px + width, py + height, x1, y1, x2, y2) < double.PositiveInfinity;
        }

        /// <summary>
        /// Reports whether any part of the path touches r, with curves tested to tolerance e. A
        /// rectangle with negative width or height never matches.
        /// </summary>
        public bool QxLK(RectD r, double e)
        {
            double _x1 = r.X, _y1 = r.Y, _width = r.Width, _height = r.Height;
            if (_width < 0.0 || _height < 0.0)
                return false;
            double x1 = 0.0;
            double y1 = 0.0;
            double num1 = 0.0;
            double num2 = 0.0;
            int index1 = 0;
            int index2 = 0;
            // (x1, y1) tracks the current point and num1, num2 track the start of the subpath,
            // which Close returns to.
            while (index2 < this.SxL2)
            {
                switch (this.hxL6[index2])
                {
                    case Ex5H.MoveTo:
                        x1 = num1 = this.GxLi[index1++];
                        y1 = num2 = this.GxLi[index1++];
                        if (!mxor.qxoD(_x1, _y1, _width, _height, x1, y1))
                            break;
                        return true;
                    case Ex5H.LineTo:
                        // C# evaluates arguments from left to right, so Gxos receives the old
                        // current point before the inline assignments advance it to the segment's
                        // end.
                        if (!mxor.Gxos(_x1, _y1, _width, _height, x1, y1, x1 = this.GxLi[index1++], y1 = this.GxLi[index1++]))
                            break;
                        return true;
                    case Ex5H.Close:
                        if (!mxor.Gxos(_x1, _y1, _width, _height, x1, y1, x1 = num1, y1 = num2))
                            break;
                        return true;
                    case Ex5H.QuadTo:
                        double num3 = x1;
                        double num4 = y1;
                        double x2_1 = this.GxLi[index1++];
                        double y2_1 = this.GxLi[index1++];
                        // The quadratic is raised to a cubic: each control point lies two thirds
                        // of the way from an endpoint toward the quadratic's control point. For
                        // example, with P0 = (0,0), C = (3,3) and P2 = (6,0), the cubic controls
                        // are (2,2) and (4,2).
                        double _cx1 = num3 * 0.33333333 + x2_1 * 0.66666666;
                        double _cy1 = num4 * 0.33333333 + y2_1 * 0.66666666;
                        double x2_2 = x1 = this.GxLi[index1++];
                        double y2_2 = y1 = this.GxLi[index1++];
                        double _cx2 = x2_2 * 0.33333333 + x2_1 * 0.66666666;
                        double _cy2 = y2_2 * 0.33333333 + y2_1 * 0.66666666;
                        // The end point is checked first, then QxLB subdivides the curve with a
                        // depth budget of 10.
                        if (!mxor.qxoD(_x1, _y1, _width, _height, x1, y1) && !dxfu.QxLB(num3, num4, _cx1, _cy1, _cx2, _cy2, x2_2, y2_2, _x1, _y1, _width, _height, 10, e))
                            break;
                        return true;
                    case Ex5H.CubicTo:
                        double x1_1 = x1, y1_1 = y1;
                        double x2_3 = this.GxLi[index1++];
                        double y2_3 = this.GxLi[index1++];
                        double x2_4 = this.GxLi[index1++];
                        double y2_4 = this.GxLi[index1++];
                        x1 = this.GxLi[index1++];
                        y1 = this.GxLi[index1++];
                        if (!mxor.qxoD(_x1, _y1, _width, _height, x1, y1) && !dxfu.QxLB(x1_1, y1_1, x2_3, y2_3, x2_4, y2_4, x1, y1, _x1, _y1, _width, _height, 10, e))
                            break;
                        return true;
                    default:
                        // Any command value outside the five handled kinds throws, so the buffers
                        // must hold only those.
                        throw new System.Exception("Bad type!");
                }
                ++index2;
            }
            return false;
        }

        /// <summary>
        /// Recursively decides whether the cubic (x1,y1)…(x4,y4) comes within tolerance of the
        /// rectangle. It returns early on endpoint hits or on boxes that are clearly apart;
        /// otherwise it splits the curve at t = 0.5.
        /// </summary>
        internal static bool QxLB(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double x, double y, double width, double height, int level, double tolerance)
        {
            if (mxor.sxoX(x, y, width, height, x1, y1, tolerance))
                return true;
            if (mxor.sxoX(x, y, width, height, x4, y4, tolerance))
                return true;
            // If the control points' bounding box, grown by tolerance, misses the rectangle on any
            // side, the curve cannot reach it.
            if (x + width < Math.Min(Math.Min(x3, x4), Math.Min(x1, x2)) - tolerance)
                return false;
            if (x > Math.Max(Math.Max(x3, x4), Math.Max(x1, x2)) + tolerance)
                return false;
            if (y + height < Math.Min(Math.Min(y3, y4), Math.Min(y1, y2)) - tolerance)
                return false;
            if (y > Math.Max(Math.Max(y3, y4), Math.Max(y1, y2)) + tolerance)
                return false;
            // The post-decrement lets level 10 allow 11 halvings, up to 2048 pieces, before the
            // chord and control points serve as the final answer.
            if (level-- < 0)
                return mxor.mxoh(x1, y1, x4, y4, x, y, width, height, tolerance) || mxor.sxoX(x, y, width, height, x2, y2, tolerance) || mxor.sxoX(x, y, width, height, x3, y3, tolerance);
            // This is de Casteljau's split at t = 0.5: xMid, yMid lie on the curve, and each half
            // keeps its own two new control points.
            double x12 = (x1 + x2) * 0.5;
            double y12 = (y1 + y2) * 0.5;
            double x23 = (x2 + x3) * 0.5;
            double y23 = (y2 + y3) * 0.5;
            double x34 = (x3 + x4) * 0.5;
            double y34 = (y3 + y4) * 0.5;
            double x123 = (x12 + x23) * 0.5;
            double y123 = (y12 + y23) * 0.5;
            double x234 = (x23 + x34) * 0.5;
            double y234 = (y23 + y34) * 0.5;
            double xMid = (x123 + x234) * 0.5;
            double yMid = (y123 + y234) * 0.5;
            // num3 and num4 are the control points' distances from the chord multiplied by the
            // chord length. The test therefore needs their summed distances below
            // √(0.3·tolerance), about 0.548 when tolerance is 1. A zero-length chord makes both
            // sides 0, so it never passes and subdivision continues until the depth runs out.
            double num1 = x4 - x1;
            double num2 = y4 - y1;
            double num3 = Math.Abs((x2 - x4) * num2 - (y2 - y4) * num1);
            double num4 = Math.Abs((x3 - x4) * num2 - (y3 - y4) * num1);
            if ((num3 + num4) * (num3 + num4) < tolerance * 0.3 * (num1 * num1 + num2 * num2))
                return mxor.mxoh(x1, y1, x4, y4, x, y, width, height, tolerance);
            return QxLB(x1, y1, x12, y12, x123, y123, xMid, yMid, x, y, width, height, level, tolerance) || QxLB(xMid, yMid, x234, y234, x34, y34, x4, y4, x, y, width, height, level, tolerance);
        }

        /// <summary>
        /// Appends an ellipse inscribed in bounds as four cubic quarter arcs, either joined to the
        /// current path by a line or started separately.
        /// </summary>
        public void VxLf([Fxfb]  GxoV bounds, bool connect)
        {
            if (bounds == null)
                throw new System.ArgumentNullException("bounds");
            // When RxoH accepts bounds, nothing is appended.
            if (mxor.RxoH(bounds))
                return;
            axdO(26);
            // Unbounded bounds take a separate branch, which builds the figure from infinite
            // coordinates instead of from a centre and radii.
            if (bounds.Equals(RectD.Infinite) || (double.IsNegativeInfinity(bounds.X) && double.IsNegativeInfinity(bounds.Y) && double.IsPositiveInfinity(bounds.Width) && double.IsPositiveInfinity(bounds.Height)))
            {
                if (SxL2 > 0 && connect)
                    LineTo(0.0, double.PositiveInfinity);
                else
                    Ixd0(0.0, double.PositiveInfinity);
                kxd9(double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, 0.0);
                kxd9(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity, 0.0, double.NegativeInfinity);
                kxd9(double.NegativeInfinity, double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity, 0.0);
                kxd9(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity, 0.0, double.PositiveInfinity);
                Close();
            }
            else
            {
                // num2, num4 are the centre and num1, num3 the radii. 0.552284749830794 is the
                // standard cubic Bézier factor for a quarter circle, applied to each radius to
                // place the control points.
                double num1 = bounds.Width * 0.5;
                double num2 = bounds.X + num1;
                double num3 = bounds.Height * 0.5;
                double num4 = bounds.Y + num3;
                double num5 = 0.552284749830794 * num1;
                double num6 = 0.552284749830794 * num3;
                // The figure starts at (centre x, centre y + ry). For example, bounds (0,0,10,20)
                // start at (5,20), and the first arc uses controls (2.239,20) and (0,15.523) to
                // end at (0,10).
                if (SxL2 > 0 && connect)
                    LineTo(num2, num4 + num3);
                else
                    Ixd0(num2, num4 + num3);
                kxd9(num2 - num5, num4 + num3, num2 - num1, num4 + num6, num2 - num1, num4);
                kxd9(num2 - num1, num4 - num6, num2 - num5, num4 - num3, num2, num4 - num3);
                kxd9(num2 + num5, num4 - num3, num2 + num1, num4 - num6, num2 + num1, num4);
                kxd9(num2 + num1, num4 + num6, num2 + num5, num4 + num3, num2, num4 + num3);
                Close();
            }
        }

        /// <summary>
        /// Like QxLK, but it grows r by e on every side and tests curves loosely. It reports true
        /// if any control point lies inside, or if the control points' bounding box overlaps, so it
        /// can return true for a curve that does not actually touch.
        /// </summary>
        public bool lxLj(RectD r, double e)
        {
            // For example, r = (10,10,4,4) with e = 1 becomes (9,9,6,6); unlike QxLK, there is no
            // negative-size check here.
            double _x1 = r.X - e, _y1 = r.Y - e, _width = r.Width + e + e, _height = r.Height + e + e;
            double x1 = 0.0;
            double y1 = 0.0;
            double num1 = 0.0;
            double num2 = 0.0;
            int index1 = 0;
            int index2 = 0;
            while (index2 < this.SxL2)
            {
                switch (this.hxL6[index2])
                {
                    case Ex5H.MoveTo:
                        x1 = num1 = this.GxLi[index1++];
                        y1 = num2 = this.GxLi[index1++];
                        if (!mxor.qxoD(_x1, _y1, _width, _height, x1, y1))
                            break;
                        return true;
                    case Ex5H.LineTo:
                        if (!mxor.Gxos(_x1, _y1, _width, _height, x1, y1, x1 = this.GxLi[index1++], y1 = this.GxLi[index1++]))
                            break;
                        return true;
                    case Ex5H.Close:
                        if (!mxor.Gxos(_x1, _y1, _width, _height, x1, y1, x1 = num1, y1 = num2))
                            break;
                        return true;
                    case Ex5H.QuadTo:
                        double px1 = x1;
                        double py1 = y1;
                        double num3 = this.GxLi[index1++];
                        double num4 = this.GxLi[index1++];
                        x1 = this.GxLi[index1++];
                        y1 = this.GxLi[index1++];
                        // The end point is checked before the raised cubic controls are computed;
                        // their formulas are the same as in QxLK.
                        if (mxor.qxoD(_x1, _y1, _width, _height, x1, y1))
                            return true;
                        double num5 = px1 * 0.33333333 + num3 * 0.66666666;
                        double num6 = py1 * 0.33333333 + num4 * 0.66666666;
                        double num7 = x1 * 0.33333333 + num3 * 0.66666666;
                        double num8 = y1 * 0.33333333 + num4 * 0.66666666;
                        if (mxor.qxoD(_x1, _y1, _width, _height, num5, num6))
                            return true;
                        if (mxor.qxoD(_x1, _y1, _width, _height, num7, num8))
                            return true;
                        double num9 = Math.Min(Math.Min(px1, num5), Math.Min(num7, x1));
                        double num10 = Math.Min(Math.Min(py1, num6), Math.Min(num8, y1));
                        double num11 = Math.Max(Math.Max(px1, num5), Math.Max(num7, x1));
                        double num12 = Math.Max(Math.Max(py1, num6), Math.Max(num8, y1));
                        // Kxom compares the curve's control bounding box with the grown rectangle,
                        // so no subdivision takes place.
                        if (!mxor.Kxom(_x1, _y1, _width, _height, num9, num10, num11 - num9, num12 - num10))
                            break;
                        return true;
                    case Ex5H.CubicTo:
                        double px2 = x1;
                        double py2 = y1;
                        double num13 = this.GxLi[index1++];
                        double num14 = this.GxLi[index1++];
                        if (mxor.qxoD(_x1, _y1, _width, _height, num13, num14))
                            return true;
                        double num15 = this.GxLi[index1++];
                        double num16 = this.GxLi[index1++];
                        x1 = this.GxLi[index1++];
                        y1 = this.GxLi[index1++];
                        if (mxor.qxoD(_x1, _y1, _width, _height, num15, num16))
                            return true;
                        if (mxor.qxoD(_x1, _y1, _width, _height, x1, y1))
                            return true;
                        double num17 = Math.Min(Math.Min(px2, num15), Math.Min(x1, num13));
                        double num18 = Math.Min(Math.Min(py2, num16), Math.Min(y1, num14));
                        double num19 = Math.Max(Math.Max(px2, num15), Math.Max(x1, num13));
                        double num20 = Math.Max(Math.Max(py2, num16), Math.Max(y1, num14));
                        if (!mxor.Kxom(_x1, _y1, _width, _height, num17, num18, num19 - num17, num20 - num18))
                            break;
                        return true;
                    default:
                        throw new System.Exception("Bad type!");
                }
                ++index2;
            }
            return false;
        }

        /// <summary>
        /// Converts the WPF Matrix explicitly to HxlH and returns a transformed copy made by FxLa.
        /// </summary>
        [Fxfb]
        public dxfu TxL8([Fxfb] System.Windows.Media.Matrix transform)
        {
            return FxLa((HxlH) transform);
        }

        /// <summary>
        /// Returns a new path with each coordinate pair mapped through the affine transform,
        /// leaving this path untouched.
        /// </summary>
        [Fxfb]
        public dxfu FxLa([Fxfb] HxlH transform)
        {
            if (transform == null)
                throw new System.ArgumentNullException("transform");
            double num1 = transform.UxlF();
            double num2 = transform.UxlY();
            double num3 = transform.Qxlu();
            double num4 = transform.kxrW();
            double num5 = transform.NxrE();
            double num6 = transform.Hxrw();
            // The loops below write up to dxLv coordinates and SxL2 commands into the new path's
            // arrays, so this constructor must size them at least that large.
            dxfu dxfuVar = new dxfu(this.dxLv, this.SxL2);
            double[] numArray1 = dxfuVar.GxLi;
            double[] numArray2 = this.GxLi;
            int index = 0;
            while (index < this.dxLv)
            {
                double num7 = numArray2[index];
                double num8 = numArray2[index + 1];
                // x' = x·UxlF + y·UxlY + NxrE and y' = x·Qxlu + y·kxrW + Hxrw; both originals are
                // read first so that neither output overwrites an input still needed.
                numArray1[index] = num7 * num1 + num8 * num2 + num5;
                numArray1[index + 1] = num7 * num3 + num8 * num4 + num6;
                index += 2;
            }
            Array.Copy((Array)this.hxL6, 0, (Array)dxfuVar.hxL6, 0, this.SxL2);
            dxfuVar.SxL2 = this.SxL2;
            dxfuVar.dxLv = this.dxLv;
            return dxfuVar;
        }

        /// <summary>
        /// Copies the path with fresh arrays cut to the used counts, so the copy shares no buffer
        /// with this path.
        /// </summary>
        public object Clone()
        {
            dxfu dxfuVar = (dxfu) this.MemberwiseClone();
            dxfuVar.GxLi = new double[this.dxLv];
            Array.Copy((Array) this.GxLi, (Array) dxfuVar.GxLi, this.dxLv);
            dxfuVar.hxL6 = new Ex5H[this.SxL2];
            Array.Copy((Array) this.hxL6, (Array) dxfuVar.hxL6, this.SxL2);
            // The copy's counter is set to −1 rather than taking over the original's value.
            dxfuVar.KxLH = -1;
            return (object) dxfuVar;
        }

        /// <summary>
        /// Applies the affine transform in place, using the same formula as FxLa.
        /// </summary>
        public void Transform([Fxfb] HxlH transform)
        {
            if (transform == null)
                throw new System.ArgumentNullException("transform");
            double num1 = transform.UxlF();
            double num2 = transform.UxlY();
            double num3 = transform.Qxlu();
            double num4 = transform.kxrW();
            double num5 = transform.NxrE();
            double num6 = transform.Hxrw();
            double[] numArray1 = this.GxLi;
            // Both names refer to one array; reading x and y into locals before writing keeps the
            // in-place update correct.
            double[] numArray = this.GxLi;
            // When the linear part is identity, only the offset is added. For example, an offset
            // of (3, −2) moves (1,1) to (4,−1).
            if (num1 != 1.0 || num2 != 0.0 || num3 != 0.0 || num4 != 1.0)
            {
                int index1 = 0;
                while (index1 < this.dxLv)
                {
                    double num7 = numArray[index1];
                    double num8 = numArray[index1 + 1];
                    numArray1[index1] = num7 * num1 + num8 * num2 + num5;
                    numArray1[index1 + 1] = num7 * num3 + num8 * num4 + num6;
                    index1 += 2;
                }
            }
            else
            {
                int index1 = 0;
                while (index1 < this.dxLv)
                {
                    numArray[index1++] += num5;
                    numArray[index1++] += num6;
                }
            }
        }

        /// <summary>
        /// Counts how often the cubic crosses a ray from (cx, cy), summing over subdivided pieces.
        /// The rejections discard the curve when the point lies right of its box or outside its
        /// vertical extent, so only crossings to the right of the point can be counted.
        /// </summary>
        internal static int bxL0(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double cx, double cy, int level, double tolerance)
        {
            double val1_1 = Math.Max(Math.Max(x1, x3), Math.Max(x2, x4));
            if (cx > val1_1)
                return 0;
            double val1_2 = Math.Min(Math.Min(y1, y3), Math.Min(y2, y4));
            if (cy < val1_2)
                return 0;
            double val1_3 = Math.Max(Math.Max(y1, y3), Math.Max(y2, y4));
            if (cy > val1_3)
                return 0;
            // When the depth runs out or the piece is flat enough, UxdX tests the chord from
            // (x1,y1) to (x4,y4) and yields 1 or 0.
            if (level-- < 0)
                return dxfu.UxdX(x1, y1, x4, y4, cx, cy) ? 1 : 0;
            double num1 = (x1 + x2) * 0.5;
            double num2 = (y1 + y2) * 0.5;
            double num3 = (x2 + x3) * 0.5;
            double num4 = (y2 + y3) * 0.5;
            double num5 = (x3 + x4) * 0.5;
            double num6 = (y3 + y4) * 0.5;
            double num7 = (num1 + num3) * 0.5;
            double num8 = (num2 + num4) * 0.5;
            double num9 = (num3 + num5) * 0.5;
            double num10 = (num4 + num6) * 0.5;
            double num11 = (num7 + num9) * 0.5;
            double num12 = (num8 + num10) * 0.5;
            double num13 = x4 - x1;
            double num14 = y4 - y1;
            double num15 = Math.Abs((x3 - x4) * num14 - (y3 - y4) * num13);
            double num16 = Math.Abs((x2 - x4) * num14 - (y2 - y4) * num13);
            if ((num15 + num16) * (num15 + num16) < tolerance * 0.3 * (num13 * num13 + num14 * num14))
                return dxfu.UxdX(x1, y1, x4, y4, cx, cy) ? 1 : 0;
            // The two halves from the t = 0.5 split are counted separately and added, so a curve
            // that crosses twice can return 2.
            return dxfu.bxL0(x1, y1, num1, num2, num7, num8, num11, num12, cx, cy, level, tolerance) + dxfu.bxL0(num11, num12, num9, num10, num5, num6, x4, y4, cx, cy, level, tolerance);
        }

        /// <summary>
        /// This is the PointD form of lxLd: it takes the parameter on segment p3–p4 where it meets
        /// p1–p2.
        /// </summary>
        internal static double vxLL(PointD p1, PointD p2, PointD p3, PointD p4)
        {
            return dxfu.lxLd(p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
        }

        /// <summary>
        /// Returns the smallest parameter along segment (cx,cy)–(cw,ch) at which the cubic meets
        /// it, or +∞ if they never meet. The curve is flattened into chords the same way as in
        /// QxLB.
        /// </summary>
        internal static double AxLe(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, double cx, double cy, double cw, double ch, int level, double tolerance)
        {
            double val1_1 = Math.Min(Math.Min(x1, x3), Math.Min(x2, x4)) - tolerance;
            double val2_1 = Math.Max(Math.Max(x1, x3), Math.Max(x2, x4)) + tolerance;
            double val1_2 = Math.Min(Math.Min(y1, y3), Math.Min(y2, y4)) - tolerance;
            double val2_2 = Math.Max(Math.Max(y1, y3), Math.Max(y2, y4)) + tolerance;
            // The control bounding box is grown by tolerance and tested with the same
            // rectangle-against-segment check QxLK uses for lines; a miss ends this branch with
            // +∞.
            if (!mxor.Gxos(val1_1, val1_2, val2_1 - val1_1, val2_2 - val1_2, cx, cy, cw, ch))
                return double.PositiveInfinity;
            if (level-- < 0)
                return dxfu.lxLd(x1, y1, x4, y4, cx, cy, cw, ch);
            double num1 = (x1 + x2) * 0.5;
            double num2 = (y1 + y2) * 0.5;
            double num3 = (x2 + x3) * 0.5;
            double num4 = (y2 + y3) * 0.5;
            double num5 = (x3 + x4) * 0.5;
            double num6 = (y3 + y4) * 0.5;
            double num7 = (num1 + num3) * 0.5;
            double num8 = (num2 + num4) * 0.5;
            double num9 = (num3 + num5) * 0.5;
            double num10 = (num4 + num6) * 0.5;
            double num11 = (num7 + num9) * 0.5;
            double num12 = (num8 + num10) * 0.5;
            double num13 = x4 - x1;
            double num14 = y4 - y1;
            double num15 = Math.Abs((x2 - x4) * num14 - (y2 - y4) * num13);
            double num16 = Math.Abs((x3 - x4) * num14 - (y3 - y4) * num13);
            // The smaller result of the two halves is kept, giving the hit nearest to (cx, cy)
            // along the query segment.
            return (num15 + num16) * (num15 + num16) < tolerance * 0.3 * (num13 * num13 + num14 * num14) ? dxfu.lxLd(x1, y1, x4, y4, cx, cy, cw, ch) : Math.Min(dxfu.AxLe(x1, y1, num1, num2, num7, num8, num11, num12, cx, cy, cw, ch, level, tolerance), dxfu.AxLe(num11, num12, num9, num10, num5, num6, x4, y4, cx, cy, cw, ch, level, tolerance));
        }

        /// <summary>
        /// Intersects segment 1–2 with segment 3–4 and returns the parameter along 3–4, or +∞ if
        /// they do not meet. Parallel or collinear segments give a zero denominator and also return
        /// +∞.
        /// </summary>
        internal static double lxLd(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
        {
            double num1 = x2 - x1;
            double num2 = y2 - y1;
            double num3 = x4 - x3;
            double num4 = y4 - y3;
            double num5 = num4 * num1 - num3 * num2;
            if (num5 != 0.0)
            {
                // num6 is the parameter on segment 3–4 and num7 the one on 1–2; both must lie in
                // [0,1]. For example, (0,0)–(4,0) against (1,−1)–(1,1) gives num5 = 8, num6 = 0.5
                // and num7 = 0.25, meeting at (1,0).
                double num6 = (num1 * (y1 - y3) - num2 * (x1 - x3)) / num5;
                if (num6 >= 0.0 && num6 <= 1.0)
                {
                    double num7 = (num3 * (y1 - y3) - num4 * (x1 - x3)) / num5;
                    if (num7 >= 0.0 && num7 <= 1.0)
                        return num6;
                }
            }
            return double.PositiveInfinity;
        }
    }
}
