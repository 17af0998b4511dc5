namespace zxGs
{
    using System;
    using System.Linq;
    using System.Windows;
    using zaldaNia.Controls.Input;
    using zaldaNia.Geometry;
    
    /// <summary>
    /// Class holding static extensions for rectangles.
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// Moves the given rectangle so that its center lies at the given point.
        /// </summary>
        /// <param name="rectangle">The rectangle to move.</param>
        /// <param name="center">The new center of the <paramref name="rectangle"/>.</param>
        /// <remarks>
        /// If <paramref name="rectangle"/> is empty or infinite, its upper left corner
        /// is placed at the given point instead.
        /// </remarks>
        public static void SetCenter([NotNull] this IMutableRectangle rectangle, PointD center)
        {
            // An empty or infinite rectangle has no usable half size, so the given point becomes
            // the upper left corner and the size is kept as it is.
            if (rectangle.IsEmpty() || rectangle.IsInfinite())
            {
                rectangle.SetRect(center.X, center.Y, rectangle.Width, rectangle.Height);
                return;
            }
            double halfWidth = rectangle.Width;
            double halfHeight = rectangle.Height;
            // A zero width gives a zero half width, so the left edge lands exactly on the center.
            // Example: width 10 and center x 50 give x 45.
            halfWidth = halfWidth > 0 ? halfWidth / 2 : 0;
            halfHeight = halfHeight > 0 ? halfHeight / 2 : 0;
            // Only the position changes here. Width and height are written back unchanged.
            rectangle.SetRect(center.X - halfWidth, center.Y - halfHeight, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Sets the position and the size of the rectangle.
        /// </summary>
        public static void SetRect([NotNull] this IMutableRectangle rectangle, double x, double y, double width, double height)
        {
            // The four members are written one at a time, so an implementation that reacts to each
            // setter sees a mix of old and new values in between.
            rectangle.X = x;
            rectangle.Y = y;
            rectangle.Width = width;
            rectangle.Height = height;
        }

        /// <summary>
        /// Uses the values of the given rectangle to set position and size of this rectangle.
        /// </summary>
        public static void Copy([NotNull] this IMutableRectangle rectangle, [NotNull] IRectangle newRectangle)
        {
            // Every Copy, SetValue, SetRect and Resize overload funnels through the four-value
            // SetRect, so all writes happen in the same order.
            rectangle.SetRect(newRectangle.X, newRectangle.Y, newRectangle.Width, newRectangle.Height);
        }

        /// <summary>
        /// Sets the value of this rectangle given a location and size.
        /// </summary>
        public static void SetValue([NotNull] this IMutableRectangle rectangle, [NotNull] IPoint position, [NotNull] ISize size)
        {
            rectangle.SetRect(position.X, position.Y, size.Width, size.Height);
        }

        /// <summary>
        /// Sets the location and size of this rectangle with the values in <paramref name="newRectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle whose position and values should be adjusted.</param>
        /// <param name="newRectangle">The rectangle containing the new position and sizes.</param>
        public static void SetRect([NotNull] this IMutableRectangle rectangle, RectD newRectangle)
        {
            rectangle.SetRect(newRectangle.X, newRectangle.Y, newRectangle.Width, newRectangle.Height);
        }

        /// <summary>
        /// Sets the location and size of this rectangle with the values from <paramref name="newRect"/>. 
        /// </summary>
        /// <param name="rectangle">The rectangle whose position and values should be adjusted.</param>
        /// <param name="newRect">The rectangle containing the new position and size.</param>
        public static void SetRect([NotNull] this IMutableRectangle rectangle, Rect newRect)
        {
            rectangle.SetRect(newRect.X, newRect.Y, newRect.Width, newRect.Height);
        }

        /// <summary>
        /// Returns the given <paramref name="rectangle"/>'s size.
        /// </summary>
        /// <param name="rectangle">The rectangle whose size should be returned.</param>
        public static SizeD GetSize([NotNull] this IRectangle rectangle)
        {
            return new SizeD(rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Sets the size of this rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle whose size should be adjusted.</param>
        /// <param name="size">The new size of the rectangle.</param>
        public static void Resize([NotNull] this IMutableRectangle rectangle, SizeD size)
        {
            // The position stays where it is and only the size is replaced, so the rectangle grows
            // or shrinks from its upper left corner.
            rectangle.SetRect(rectangle.X, rectangle.Y, size.Width, size.Height);
        }

        /// <summary>
        /// Returns the location of a <paramref name="handle"/> on the borders of the rectangle.
        /// </summary>
        /// <param name="rectangle">The rectangle on which the handle lies.</param>
        /// <param name="handle">The handle for which the location should be determined.</param>
        /// <returns>A point that always reflects the current location of the handle on the rectangle.</returns>
        internal static IPoint GetLocation([NotNull] this IRectangle rectangle, HandlePositions handle)
        {
            // The returned point keeps a reference to the rectangle rather than a snapshot, so
            // later moves or resizes of the rectangle show up in its coordinates.
            return HandleLocation.Create(handle, rectangle);
        }

        /// <summary>
        /// Determines whether the given point is contained in the rectangle.
        /// </summary>
        public static bool Contains([NotNull] this IRectangle rectangle, [NotNull] IPoint point)
        {
            // The rules for empty and infinite rectangles come from the coordinate overload: empty
            // never contains, and infinite always contains.
            return Contains(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, point.X, point.Y);
        }

        /// <summary>
        /// Determines whether the given point is contained in the rectangle.
        /// </summary>
        public static bool Contains([NotNull] this IRectangle rectangle, PointD point)
        {
            return Contains(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, point.X, point.Y);
        }

        /// <summary>
        /// Calculates the union of two rectangles.
        /// </summary>
        /// <param name="rectangle">The rectangle to which the union should be assigned.</param>
        /// <param name="rectangle1">The first rectangle.</param>
        /// <param name="rectangle2">The second rectangle.</param>
        /// <remarks>
        /// An infinite rectangle takes precedence over the other one; empty rectangles are ignored.
        /// </remarks>
        public static void Union([CanBeNull] this IMutableRectangle rectangle, [NotNull] IRectangle rectangle1, [NotNull] IRectangle rectangle2)
        {
            // A rectangle with width and height of -1 is empty, so the first Copy or Add below
            // simply overwrites it.
            IMutableRectangle result = rectangle ?? new MutableRectangle(0, 0, -1, -1);
            // An infinite input wins outright, and the other rectangle is not looked at.
            if (rectangle1.IsInfinite())
            {
                result.Copy(rectangle1);
                return;
            }
            if (rectangle2.IsInfinite())
            {
                result.Copy(rectangle2);
                return;
            }
            // When the target is also the second input, copying the first input would overwrite
            // the second before it is read. The second input's current values are therefore used
            // as the starting point, and the first is added to them.
            if (ReferenceEquals(result, rectangle2))
            {
                // An empty target contributes nothing, so the union is just the first rectangle.
                if (result.Width < 0 || result.Height < 0)
                {
                    result.Copy(rectangle1);
                }
                else if (rectangle1.Width >= 0 && rectangle1.Height >= 0)
                {
                    // Add is skipped for an empty first rectangle, so an empty input never
                    // stretches the union.
                    result.Add(rectangle1);
                }
            }
            else
            {
                // The first rectangle is copied into the target before the second is read. This is
                // only correct because the target is known not to be the second rectangle.
                result.Copy(rectangle1);
                // When the first rectangle is empty, the union is simply the second one, even if
                // that one is empty too.
                if (result.Width < 0 || result.Height < 0)
                {
                    result.Copy(rectangle2);
                }
                else if (rectangle2.Width >= 0 && rectangle2.Height >= 0)
                {
                    result.Add(rectangle2);
                }
            }
        }

        /// <summary>
        /// Converts the <paramref name="rectangle"/> into a <see cref="RectD"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle.</param>
        public static RectD ToRectD([NotNull] this IRectangle rectangle)
        {
            return new RectD(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Returns the <paramref name="rectangle"/>'s top left coordinates.
        /// </summary>
        public static PointD TopLeft([NotNull] this IRectangle rectangle)
        {
            return new PointD(rectangle.X, rectangle.Y);
        }

        /// <summary>
        /// Returns the <paramref name="rectangle"/>'s bottom left coordinates.
        /// </summary>
        public static PointD BottomLeft([NotNull] this IRectangle rectangle)
        {
            // Bottom clamps a negative height to zero, so an empty rectangle reports its Y here.
            return new PointD(rectangle.X, rectangle.Bottom());
        }

        /// <summary>
        /// Calculates the center of the <paramref name="rectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle whose center should be calculated</param>
        /// <remarks>
        /// Infinite rectangles have no center; for empty rectangles the upper left corner is returned.
        /// </remarks>
        public static PointD GetCenter([NotNull] this IRectangle rectangle)
        {
            double width = rectangle.Width;
            double height = rectangle.Height;
            // The infinity test comes before the negative-size test, so an infinite rectangle
            // yields a NaN point even if its other dimension is negative.
            if (rectangle.IsInfinite())
            {
                return new PointD(double.NaN, double.NaN);
            }
            // An empty rectangle falls back to its upper left corner instead of a point shifted by
            // a negative half size.
            if (width < 0 || height < 0)
            {
                return new PointD(rectangle.X, rectangle.Y);
            }

            // Example: X 10, Y 20, width 30 and height 40 give the center (25, 40).
            return new PointD(rectangle.X + width * 0.5, rectangle.Y + height * 0.5);
        }

        /// <summary>
        /// Calculates the x coordinate of the right side of the <paramref name="rectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle whose right x-coordinate should be returned.</param>
        public static double Right([NotNull] this IRectangle rectangle)
        {
            double width = rectangle.Width;
            // An infinite width reports positive infinity even when the width itself is negative
            // infinity.
            if (double.IsInfinity(width))
            {
                return double.PositiveInfinity;
            }

            // Width 0 or a negative width gives X itself, so an empty rectangle has a right edge
            // equal to its left edge.
            return (width > 0) ? rectangle.X + width : rectangle.X;
        }

        /// <summary>
        /// Returns whether <paramref name="rectangle"/> is empty, i.e. has a negative width or height.
        /// </summary>
        public static bool IsEmpty([NotNull] this IRectangle rectangle)
        {
            // A width or height of exactly 0 is not empty. A zero-size rectangle still counts as a
            // point that can be added to or contained in.
            return ((rectangle.Width < 0) || (rectangle.Height < 0));
        }

        /// <summary>
        /// Gets a value indicating whether the specified rectangle contains (partly) infinite values.
        /// </summary>
        /// <param name="rectangle">The specified rectangle.</param>
        /// <returns>
        /// True if the rectangle has infinite width or height, i.e.
        /// if it is extended infinitely in at least one direction.
        /// </returns>
        /// <seealso cref="double.IsInfinity(double)"/>
        private static bool IsInfinite([NotNull] this IRectangle rectangle)
        {
            // NaN is not infinite, so a rectangle with NaN size passes this test as finite.
            return double.IsInfinity(rectangle.Width) || double.IsInfinity(rectangle.Height);
        }

        /// <summary>
        /// Calculates the y coordinate of the bottom of the <paramref name="rectangle"/>.
        /// </summary>
        /// <param name="rectangle">The rectangle whose bottom y-coordinate should be returned.</param>
        public static double Bottom([NotNull] this IRectangle rectangle)
        {
            double height = rectangle.Height;
            if (double.IsInfinity(height))
            {
                return double.PositiveInfinity;
            }

            // Height is clamped the same way as width in Right, so an empty rectangle reports Y.
            return height > 0 ? rectangle.Y + height : rectangle.Y;
        }

        /// <summary>
        /// Returns the <paramref name="rectangle"/>'s top right coordinates.
        /// </summary>
        public static PointD TopRight([NotNull] this IRectangle rectangle)
        {
            return new PointD(rectangle.Right(), rectangle.Y);
        }

        /// <summary>
        /// Returns the <paramref name="rectangle"/>'s bottom right coordinates.
        /// </summary>
        public static PointD BottomRight([NotNull] this IRectangle rectangle)
        {
            return new PointD(rectangle.Right(), rectangle.Bottom());
        }

        /// <summary>
        /// Calculates the euclidian distance of two rectangles.
        /// </summary>
        /// <remarks>
        /// The distance is 0 if one of the rectangles is infinite or if they intersect.
        /// </remarks>
        internal static double GetEuclidianDistance(this RectD a, RectD b)
        {
            // The infinity checks come first, so the gaps below are only computed from finite
            // edges.
            if (IsInfinite(a) || IsInfinite(b) || a.Intersects(b))
            {
                return 0.0d;
            }
            // gap along the y-axis
            double deltaY = GetDelta(a, b, false);

            // gap along the x-axis
            double deltaX = GetDelta(a, b, true);

            // One of the two gaps may come back negative, but squaring makes the sign irrelevant.
            // Example: gaps of 3 and 4 give 5.
            return Math.Sqrt(deltaY * deltaY + deltaX * deltaX);
        }

        /// <summary>
        /// Returns the gap between the rectangles <paramref name="a"/> and <paramref name="b"/>
        /// along one axis, or 0 if their extents overlap along that axis.
        /// </summary>
        /// <param name="a">The first rectangle.</param>
        /// <param name="b">The second rectangle.</param>
        /// <param name="horizontal">Whether the gap along the x-axis instead of the y-axis should be calculated.</param>
        private static double GetDelta(
            RectD a,
            RectD b,
            bool horizontal)
        {
            double minA = horizontal ? a.X : a.Y;
            double maxA = horizontal ? Right(a) : Bottom(a);
            double minB = horizontal ? b.X : b.Y;
            double maxB = horizontal ? Right(b) : Bottom(b);

            // Only one of the two branches can hold for a given axis, since both rectangles have
            // min less than or equal to max after clamping in Right and Bottom.
            if (maxB < minA)
            {
                return maxB - minA;
            }
            else if (maxA < minB)
            {
                // Example: a spanning 0 to 10 and b starting at 15 give a gap of 5.
                return minB - maxA;
            }
            else
            {
                return 0.0d;
            }
        }

        /// <summary>
        /// Tests whether a point is contained in a rectangle that is enlarged by the given amount on each side.
        /// </summary>
        /// <param name="x">X-coordinate of the rectangle that should contain the given point.</param>
        /// <param name="y">Y-coordinate of the rectangle that should contain the given point.</param>
        /// <param name="width">Width of the rectangle that should contain the given point.</param>
        /// <param name="height">Height of the rectangle that should contain the given point.</param>
        /// <param name="px">X-coordinate of the point to test.</param>
        /// <param name="py">Y-coordinate of the point to test.</param>
        /// <param name="expand">The amount by which the rectangle is enlarged on each side.</param>
        /// <returns>
        /// true if the point is contained in the enlarged rectangle or the rectangle is infinite;
        /// false if the rectangle is empty or does not contain the point.
        /// </returns>
        internal static bool Contains(double x, double y, double width, double height, double px, double py, double expand)
        {
            // Emptiness is checked before expanding, so a negative expand cannot turn an empty
            // rectangle into a non-empty one.
            if (width < 0 || height < 0)
            {
                return false;
            }
            if (double.IsInfinity(width) || double.IsInfinity(height))
            {
                return true;
            }

            // Each side grows by expand, so the total size grows by twice that. Example: a 10 wide
            // rectangle with expand 2 becomes 14 wide, starting 2 to the left.
            return Contains(x - expand, y - expand, width + expand + expand, height + expand + expand, px, py);
        }

        /// <summary>
        /// Tests whether a point is contained in a rectangle.
        /// </summary>
        /// <param name="x">X-coordinate of the rectangle that should contain the given point.</param>
        /// <param name="y">Y-coordinate of the rectangle that should contain the given point.</param>
        /// <param name="width">Width of the rectangle that should contain the given point.</param>
        /// <param name="height">Height of the rectangle that should contain the given point.</param>
        /// <param name="px">X-coordinate of the point to test.</param>
        /// <param name="py">Y-coordinate of the point to test.</param>
        /// <returns>
        /// true if the point (<paramref name="px"/>,<paramref name="py"/>) is contained in the rectangle
        /// or the rectangle is infinite; false if the rectangle is empty or does not contain the point.
        /// </returns>
        internal static bool Contains(double x, double y, double width, double height, double px, double py)
        {
            if (width < 0 || height < 0)
            {
                return false;
            }
            if (double.IsInfinity(width) || double.IsInfinity(height))
            {
                return true;
            }
            // Both borders are inclusive, so a point lying exactly on an edge counts as contained.
            return px >= x && py >= y && px <= x + width && py <= y + height;
        }

        /// <summary>
        /// Tests whether two rectangles intersect.
        /// </summary>
        /// <param name="x">X-coordinate of the first rectangle.</param>
        /// <param name="y">Y-coordinate of the first rectangle.</param>
        /// <param name="width">Width of the first rectangle.</param>
        /// <param name="height">Height of the first rectangle.</param>
        /// <param name="otherX">X-coordinate of the second rectangle.</param>
        /// <param name="otherY">Y-coordinate of the second rectangle.</param>
        /// <param name="otherWidth">Width of the second rectangle.</param>
        /// <param name="otherHeight">Height of the second rectangle.</param>
        /// <returns>
        /// true if the rectangles intersect or one of them is infinite; false if one of them is empty
        /// or they do not intersect.
        /// </returns>
        internal static bool IntersectsRectangle(double x, double y, double width, double height, double otherX, double otherY, double otherWidth, double otherHeight)
        {
            // An empty rectangle never intersects, even an infinite one, because emptiness is
            // tested first.
            if (otherWidth < 0 || otherHeight < 0 || width < 0 || height < 0)
            {
                return false;
            }
            if (double.IsInfinity(otherWidth) || double.IsInfinity(otherHeight) || double.IsInfinity(width) || double.IsInfinity(height))
            {
                return true;
            }
            double otherMaxX = otherX + otherWidth;
            double otherMaxY = otherY + otherHeight;
            // This out code is for the first rectangle's top left corner, measured against the
            // second rectangle. Zero means that corner lies inside the second rectangle, which
            // already proves an overlap.
            int topLeftCode = ComputeOutCode(otherX, otherY, otherMaxX, otherMaxY, x, y);
            if (topLeftCode == 0)
            {
                return true;
            }
            int bottomRightCode = ComputeOutCode(otherX, otherY, otherMaxX, otherMaxY, x + width, y + height);
            // The test is against shared out code bits of the top left and bottom right corners. A
            // common bit means both corners lie beyond the same edge of the second rectangle, so
            // there is no overlap. Touching edges count as intersecting, because the out codes use
            // strict comparisons.
            return (topLeftCode & bottomRightCode) == 0;
        }

        /// <summary>
        /// Tests if the specified line intersects the interior of the specified rectangle.
        /// </summary>
        /// <param name="x">X-coordinate of the rectangle that should be clipped by the specified line segment.</param>
        /// <param name="y">Y-coordinate of the rectangle that should be clipped by the specified line segment.</param>
        /// <param name="w">Width of the rectangle that should be clipped by the specified line segment.</param>
        /// <param name="h">Height of the rectangle that should be clipped by the specified line segment.</param>
        /// <param name="x0">X-coordinate of the start point of the specified line segment.</param>
        /// <param name="y0">Y-coordinate of the start point of the specified line segment.</param>
        /// <param name="x1">X-coordinate of the end point of the specified line segment.</param>
        /// <param name="y1">Y-coordinate of the end point of the specified line segment.</param>
        /// <returns>
        /// true if the specified <strong>Line</strong> intersects the interior
        /// of the specified rectangle; false otherwise or if the rectangle is empty or infinite.
        /// </returns>
        internal static bool IntersectsLine(double x, double y, double w, double h, double x0, double y0, double x1, double y1)
        {
            // Unlike Contains, an infinite rectangle is reported as not hit here.
            if (w < 0 || h < 0 || double.IsInfinity(w) || double.IsInfinity(h))
            {
                return false;
            }
            double xMax = x + w;
            double yMax = y + h;
            // An endpoint inside the rectangle, or on its border, is an immediate hit.
            int codeP0 = ComputeOutCode(x, y, xMax, yMax, x0, y0);
            if (0 == codeP0)
            {
                return true;
            }
            int codeP1 = ComputeOutCode(x, y, xMax, yMax, x1, y1);
            if (0 == codeP1)
            {
                return true;
            }

            // Each pass moves the start point onto the border line it was outside of, then
            // recomputes its out code. The loop ends when the start point falls inside, or when
            // both points share an outside side.
            while (0 != codeP0)
            {
                // A shared bit means both points lie beyond the same edge, so the segment cannot
                // reach the rectangle.
                if ((codeP0 & codeP1) != 0)
                {
                    return false;
                }

                // Bits 1 and 2 are left and right. The x clip is done first, and the y clip is
                // used only once the start point is within the x range.
                if ((codeP0 & 3) != 0)
                {
                    // clip the start point at the left or right border
                    double newX0 = (codeP0 & 2) != 0 ? xMax : x;
                    // The divisor x1 - x0 is never zero here. The start point is outside in x, and
                    // the end point cannot be beyond the same side because of the shared-bit test,
                    // so it lies at a different x.
                    y0 += (newX0 - x0) * (y1 - y0) / (x1 - x0);
                    x0 = newX0;
                }
                else
                {
                    // clip the start point at the top or bottom border
                    double newY0 = (codeP0 & 8) != 0 ? yMax : y;
                    // The same reasoning holds for y: the start point is outside in y, and the end
                    // point does not share that side, so y1 - y0 is non-zero.
                    x0 += (newY0 - y0) * (x1 - x0) / (y1 - y0);
                    y0 = newY0;
                }
                codeP0 = ComputeOutCode(x, y, xMax, yMax, x0, y0);
            }
            return true;
        }

        /// <summary>
        /// Computes an out code for a point against the box from (x, y) to (xMax, yMax). Bit 1 is
        /// left of x, bit 2 is right of xMax, bit 4 is above y, and bit 8 is below yMax. Zero means
        /// inside or on the border. Example: with the box (0,0)-(10,10), the point (-1, 12) gives 1
        /// | 8 = 9.
        /// </summary>
        internal static int ComputeOutCode(double x, double y, double xMax, double yMax, double px, double py)
        {
            int code;
            if (px < x)
            {
                code = 1;
            }
            else
            {
                if (px > xMax)
                {
                    code = 2;
                }
                else
                {
                    code = 0;
                }
            }
            if (py < y)
            {
                code |= 4;
            }
            else if (py > yMax)
            {
                code |= 8;
            }
            return code;
        }

        /// <summary>
        /// Expands the given rectangle to include the given rectangle.
        /// </summary>
        /// <remarks>
        /// Nothing happens if <paramref name="rectangle2"/> is empty or <paramref name="rectangle1"/> is infinite.
        /// If <paramref name="rectangle1"/> is empty or <paramref name="rectangle2"/> is infinite,
        /// <paramref name="rectangle1"/> takes the values of <paramref name="rectangle2"/>.
        /// </remarks>
        public static void Add([NotNull] this IMutableRectangle rectangle1, [NotNull] IRectangle rectangle2)
        {
            double w = rectangle2.Width;
            double h = rectangle2.Height;
            // An empty rectangle2 is ignored, and an infinite rectangle1 is left as it is.
            if (w >= 0 && h >= 0 && !rectangle1.IsInfinite())
            {
                double ww = rectangle1.Width;
                double hh = rectangle1.Height;
                double y = rectangle2.Y;
                double x = rectangle2.X;
                // An empty rectangle1 is simply replaced by rectangle2. An infinite rectangle2
                // also replaces it, since the union is then infinite.
                if (ww < 0 || hh < 0 || rectangle2.IsInfinite())
                {
                    rectangle1.SetRect(x, y, w, h);
                    return;
                }
                double oldX = rectangle1.X;
                double x0 = Math.Min(oldX, x);
                double oldY = rectangle1.Y;
                double y0 = Math.Min(oldY, y);
                // Right edges are taken as X plus width directly. Both sizes are known to be
                // non-negative at this point. Example: (0,0,10,10) plus (5,5,10,10) gives
                // (0,0,15,15).
                double x1 = Math.Max(oldX + ww, x + w);
                double y1 = Math.Max(oldY + hh, y + h);
                rectangle1.SetRect(x0, y0, x1 - x0, y1 - y0);
            }
        }

        /// <summary>
        /// Adds the given point to the rectangle in place.
        /// </summary>
        /// <param name="rectangle">To which the point will be added.</param>
        /// <param name="point">To be added to the <paramref name="rectangle"/>.</param>
        public static void Add([NotNull] this IMutableRectangle rectangle, [NotNull] IPoint point)
        {
            rectangle.Add(point.X, point.Y);
        }

        /// <summary>
        /// Extends the given rectangle so that it will include the point at the given coordinates.
        /// </summary>
        /// <param name="rectangle">The rectangle to expand; infinite rectangles stay unchanged.</param>
        /// <param name="x">The x coordinate of the point to expand the rectangle around.</param>
        /// <param name="y">The y coordinate of the point to expand the rectangle around.</param>
        internal static void Add([NotNull] this IMutableRectangle rectangle, double x, double y)
        {
            // An infinite rectangle already covers every point, so it is left unchanged.
            if (rectangle.IsInfinite())
            {
                return;
            }
            if (rectangle.Width < 0 || rectangle.Height < 0)
            {
                // Adding a point to an empty rectangle gives a zero-size rectangle at that point.
                // That rectangle is not empty, so later points extend it.
                rectangle.SetRect(x, y, 0, 0);
                return;
            }

            double x0 = Math.Min(rectangle.X, x);
            double y0 = Math.Min(rectangle.Y, y);
            // Example: the rectangle (0,0,10,10) plus the point (15,-5) gives (0,-5,15,15).
            double x1 = Math.Max(rectangle.Right(), x);
            double y1 = Math.Max(rectangle.Bottom(), y);
            rectangle.SetRect(x0, y0, x1 - x0, y1 - y0);
        }

        /// <summary>
        /// Tests if the specified line intersects the interior of the specified rectangle
        /// after the rectangle has been enlarged by the given amount on each side.
        /// </summary>
        /// <param name="x0">X-coordinate of the start point of the line segment.</param>
        /// <param name="y0">Y-coordinate of the start point of the line segment.</param>
        /// <param name="x1">X-coordinate of the end point of the line segment.</param>
        /// <param name="y1">Y-coordinate of the end point of the line segment.</param>
        /// <param name="x">X-coordinate of the rectangle.</param>
        /// <param name="y">Y-coordinate of the rectangle.</param>
        /// <param name="w">Width of the rectangle.</param>
        /// <param name="h">Height of the rectangle.</param>
        /// <param name="expand">The amount by which the rectangle is enlarged on each side.</param>
        internal static bool IntersectsLine(double x0, double y0, double x1, double y1, double x, double y, double w, double h, double expand)
        {
            // The rectangle arguments come after the line arguments here, unlike the overload
            // being called. The rectangle grows by expand on every side.
            return IntersectsLine(x - expand, y - expand, w + expand + expand, h + expand + expand, x0, y0, x1, y1);
        }

        /// <summary>
        /// Determines whether a given rectangle contains no values.
        /// </summary>
        /// <param name="a">The <see cref="RectD"/> that should be tested for containing values.</param>
        /// <returns>True if the given rectangle contains no values; otherwise false.</returns>
        internal static bool IsNaN(RectD a)
        {
            // True if any single component is NaN, not only when all of them are.
            return
                // (x == NaN  ||  y == NaN  ||  width == NaN  ||  height == NaN)
                (double.IsNaN(a.X) || double.IsNaN(a.Y) || double.IsNaN(a.Width) || double.IsNaN(a.Height));
        }

        /// <summary>
        /// A point that always reflects the current location of a handle on a rectangle.
        /// </summary>
        private sealed class HandleLocation : IPoint
        {
            /// <summary>
            /// The handle and rectangle are fixed, but the coordinates are computed on every read
            /// from the rectangle's current values.
            /// </summary>
            private readonly HandlePositions handle;
            private readonly IRectangle rectangle;

            public static HandleLocation Create(HandlePositions handle, IRectangle rectangle)
            {
                return new HandleLocation(handle, rectangle);
            }

            private HandleLocation(HandlePositions handle, IRectangle rectangle)
            {
                this.handle = handle;
                this.rectangle = rectangle;
            }

            public double X
            {
                get
                {
                    switch (handle)
                    {
                        case HandlePositions.NorthWest:
                        case HandlePositions.West:
                        case HandlePositions.SouthWest:
                            return rectangle.X;
                        case HandlePositions.NorthEast:
                        case HandlePositions.East:
                        case HandlePositions.SouthEast:
                            // This uses the raw width with no clamping, unlike Right, so a
                            // negative width puts east handles to the left of X.
                            return rectangle.X + rectangle.Width;
                        default:
                            // North, South, Center and any other value fall through to the
                            // horizontal middle.
                            return rectangle.X + rectangle.Width * 0.5;
                    }
                }
            }

            public double Y
            {
                get
                {
                    switch (handle)
                    {
                        case HandlePositions.NorthWest:
                        case HandlePositions.North:
                        case HandlePositions.NorthEast:
                            return rectangle.Y;
                        case HandlePositions.SouthWest:
                        case HandlePositions.South:
                        case HandlePositions.SouthEast:
                            return rectangle.Y + rectangle.Height;
                        default:
                            // West, East, Center and any other value fall through to the vertical
                            // middle.
                            return rectangle.Y + rectangle.Height * 0.5;
                    }
                }
            }
        }
    }
}
