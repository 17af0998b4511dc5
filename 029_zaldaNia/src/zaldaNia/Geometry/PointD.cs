using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.GraphML;
using Point = System.Windows.Point;

namespace zaldaNia.Geometry
{
    /// <summary>
    /// Immutable two-dimensional point that also serves as a vector.
    /// </summary>
    [ValueSerializer(typeof(PointDValueSerializer))]
    [GraphML(Name = "PointD")]
    [TypeConverter(typeof(PointDConverter))]
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public struct PointD : IPoint, IEquatable<PointD>
    {
        /// <summary>
        /// The point at (0, 0).
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        [GraphML(Name = "Origin")]
        public static readonly PointD Origin = new PointD(0d, 0d);

        private readonly double x;

        private readonly double y;

        /// <summary>
        /// Gets the x coordinate.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double X
        {
            get { return x; }
        }

        /// <summary>
        /// Gets the y coordinate.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double Y
        {
            get { return y; }
        }

        /// <summary>
        /// Initializes a new instance from the given coordinates.
        /// </summary>
        public PointD(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Initializes a new instance from the coordinates of the given point.
        /// </summary>
        public PointD([NotNull] IPoint point) : this(point.X, point.Y)
        {
        }

        /// <summary>
        /// Initializes a new instance from the coordinates of the given point.
        /// </summary>
        public PointD(Point point) : this(point.X, point.Y)
        {
        }

        /// <summary>
        /// Gets the length of the vector.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double VectorLength
        {
            // For example, (3, 4) has length 5.
            get { return Math.Sqrt(x * x + y * y); }
        }

        /// <summary>
        /// Gets the squared length of the vector.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public double SquaredVectorLength
        {
            // Skips the square root, so it suits comparisons, where the order of values stays the
            // same.
            get { return x * x + y * y; }
        }

        /// <summary>
        /// Gets the vector with length 1 that points in the same direction, or (1, 0) for the null vector.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        public PointD Normalized
        {
            get
            {
                double length = VectorLength;
                if (length > 0d)
                {
                    return new PointD(x / length, y / length);
                }
                // The zero vector has no direction, so (1, 0) is returned instead of dividing by
                // zero.
                return new PointD(1d, 0d);
            }
        }

        /// <summary>
        /// Gets whether the vector points more vertically than horizontally.
        /// </summary>
        public bool IsVerticalVector
        {
            // When |x| equals |y|, neither this nor IsHorizontalVector is true.
            get { return Math.Abs(y) > Math.Abs(x); }
        }

        /// <summary>
        /// Gets whether the vector points more horizontally than vertically.
        /// </summary>
        public bool IsHorizontalVector
        {
            get { return Math.Abs(x) > Math.Abs(y); }
        }

        public static PointD operator +(PointD point1, PointD point2)
        {
            return new PointD(point1.X + point2.X, point1.Y + point2.Y);
        }

        public static PointD operator -(PointD point1, PointD point2)
        {
            return new PointD(point1.X - point2.X, point1.Y - point2.Y);
        }

        public static PointD operator -(PointD point)
        {
            return new PointD(-point.X, -point.Y);
        }

        public static PointD operator +(PointD point)
        {
            return point;
        }

        public static bool operator ==(PointD point1, PointD point2)
        {
            // The comparison is exact; any NaN coordinate makes two points unequal, even the same
            // point with itself.
            return point1.X == point2.X && point1.Y == point2.Y;
        }

        public static bool operator !=(PointD point1, PointD point2)
        {
            return !(point1 == point2);
        }

        public static PointD operator *(PointD point, double factor)
        {
            return new PointD(point.X * factor, point.Y * factor);
        }

        public static PointD operator *([NotNull] Matrix2D matrix, PointD point)
        {
            return matrix.Transform(point);
        }

        public static PointD operator /(PointD point, double divisor)
        {
            return new PointD(point.X / divisor, point.Y / divisor);
        }

        public static PointD operator *(double factor, PointD point)
        {
            return new PointD(point.X * factor, point.Y * factor);
        }

        public static implicit operator Point(PointD point)
        {
            return new Point(point.X, point.Y);
        }

        public static implicit operator MutablePoint(PointD point)
        {
            return new MutablePoint(point.X, point.Y);
        }

        public static explicit operator PointD([NotNull] MutablePoint point)
        {
            return new PointD(point.X, point.Y);
        }

        public static implicit operator PointD(Point point)
        {
            return new PointD(point.X, point.Y);
        }

        /// <summary>
        /// Returns the scalar product of this vector and the given one.
        /// </summary>
        public double ScalarProduct(PointD other)
        {
            return x * other.x + y * other.y;
        }

        /// <summary>
        /// Returns the scalar product of the two vectors.
        /// </summary>
        public static double ScalarProduct(PointD vector1, PointD vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y;
        }

        /// <summary>
        /// Converts this instance to a WPF point.
        /// </summary>
        public Point ToPoint()
        {
            return new Point(x, y);
        }

        /// <summary>
        /// Converts this instance to a WPF point with coordinates rounded up.
        /// </summary>
        public Point ToPointCeiling()
        {
            return new Point(Math.Ceiling(x), Math.Ceiling(y));
        }

        /// <summary>
        /// Converts this instance to a WPF point with coordinates rounded down.
        /// </summary>
        public Point ToPointFloor()
        {
            return new Point(Math.Floor(x), Math.Floor(y));
        }

        /// <summary>
        /// Converts this instance to a mutable point.
        /// </summary>
        [NotNull]
        public MutablePoint ToMutablePoint()
        {
            return new MutablePoint(x, y);
        }

        /// <summary>
        /// Determines whether the given point lies within the given distance of this point.
        /// </summary>
        public bool IsWithinDistance(PointD other, double epsilon)
        {
            // The cheap per-axis checks come first so that most far-away points are rejected
            // without multiplying.
            double otherY = other.Y;
            double dx = Math.Abs(x - other.x);
            if (epsilon < dx)
            {
                return false;
            }
            double dy = Math.Abs(y - otherY);
            if (epsilon < dy)
            {
                return false;
            }
            // If dx + dy is at most epsilon, the Euclidean distance is too, so the squared test
            // can be skipped. For example, with dx = 1, dy = 1 and epsilon = 2, this returns true
            // at once.
            if (dx + dy <= epsilon)
            {
                return true;
            }
            return dx * dx + dy * dy <= epsilon * epsilon;
        }

        /// <summary>
        /// Returns the Euclidean distance to the given point.
        /// </summary>
        public double DistanceTo(PointD other)
        {
            double dx = x - other.x;
            double dy = y - other.y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Returns the point on the segment between <paramref name="start"/> and <paramref name="end"/> that is closest to this point.
        /// </summary>
        public PointD GetProjectionOnSegment(PointD start, PointD end)
        {
            double segmentX = end.X - start.X;
            double segmentY = end.Y - start.Y;
            double offsetX = x - start.X;
            double offsetY = y - start.Y;
            double squaredLength = segmentX * segmentX + segmentY * segmentY;
            if (squaredLength > 0d)
            {
                // The ratio is the position of the foot of the perpendicular along the segment: 0
                // is the start and 1 is the end. Values outside that range are clamped to the
                // nearer endpoint.
                double ratio = (offsetX * segmentX + offsetY * segmentY) / squaredLength;
                if (ratio >= 0d && ratio <= 1d)
                {
                    return new PointD(start.X + ratio * segmentX, start.Y + ratio * segmentY);
                }
                if (ratio < 0d)
                {
                    return start;
                }
                return end;
            }
            // A segment of length zero projects onto its start.
            return start;
        }

        /// <summary>
        /// Returns the point on the ray from <paramref name="origin"/> in <paramref name="direction"/> that is closest to this point.
        /// </summary>
        public PointD GetProjectionOnRay(PointD origin, PointD direction)
        {
            double offsetX = x - origin.X;
            double offsetY = y - origin.Y;
            double directionX = direction.X;
            double directionY = direction.Y;
            double squaredLength = directionX * directionX + directionY * directionY;
            if (squaredLength > 0d)
            {
                double ratio = (offsetX * directionX + offsetY * directionY) / squaredLength;
                // Points behind the origin, where the ratio is at most 0, project onto the origin
                // itself.
                if (ratio > 0d)
                {
                    return new PointD(origin.X + ratio * directionX, origin.Y + ratio * directionY);
                }
            }
            return origin;
        }

        /// <summary>
        /// Returns the point on the line through <paramref name="anchor"/> in <paramref name="direction"/> that is closest to this point.
        /// </summary>
        public PointD GetProjectionOnLine(PointD anchor, PointD direction)
        {
            double offsetX = x - anchor.X;
            double offsetY = y - anchor.Y;
            double directionX = direction.X;
            double directionY = direction.Y;
            double squaredLength = directionX * directionX + directionY * directionY;
            if (squaredLength > 0d)
            {
                double ratio = (offsetX * directionX + offsetY * directionY) / squaredLength;
                return new PointD(anchor.X + ratio * directionX, anchor.Y + ratio * directionY);
            }
            return anchor;
        }

        internal double DistanceToLine(PointD point1, PointD point2)
        {
            double lineX = point2.X - point1.X;
            double lineY = point2.Y - point1.Y;
            double offsetX = X - point1.X;
            double offsetY = Y - point1.Y;
            double dot = offsetX * lineX + offsetY * lineY;
            // Divides by the squared line length without a check, so two identical points give a
            // non-finite result.
            double projectedSquared = dot * dot / (lineX * lineX + lineY * lineY);
            double squaredDistance = offsetX * offsetX + offsetY * offsetY - projectedSquared;
            // Rounding can make the squared distance slightly negative; in that case 0 is
            // returned. Written as !(x < 0), a NaN result still goes through to Math.Sqrt.
            if (!(squaredDistance < 0d))
            {
                return Math.Sqrt(squaredDistance);
            }
            return 0d;
        }

        /// <summary>
        /// Returns the distance of this point to the segment between <paramref name="start"/> and <paramref name="end"/>.
        /// </summary>
        public double DistanceToSegment(PointD start, PointD end)
        {
            double segmentX = end.X - start.X;
            double segmentY = end.Y - start.Y;
            double offsetX = x - start.X;
            double offsetY = y - start.Y;
            double squaredLength = segmentX * segmentX + segmentY * segmentY;
            if (squaredLength > 0d)
            {
                double ratio = (offsetX * segmentX + offsetY * segmentY) / squaredLength;
                if (ratio > 0d && ratio < 1d)
                {
                    // The squared perpendicular distance is the squared offset minus the squared
                    // projected length. For example, with segment (0,0)-(4,0) and point (2,3): the
                    // ratio is 0.5, giving 13 - 0.25*16 = 9, so the distance is 3.
                    return Math.Sqrt(Math.Max(0d, offsetX * offsetX + offsetY * offsetY - ratio * ratio * squaredLength));
                }
                if (ratio <= 0d)
                {
                    return DistanceTo(start);
                }
                return DistanceTo(end);
            }
            return DistanceTo(start);
        }

        public override string ToString()
        {
            return string.Format("PointD [X: {0}, Y: {1}]", x, y);
        }

        /// <summary>
        /// Determines whether this point lies on the segment between <paramref name="start"/> and <paramref name="end"/> within <paramref name="epsilon"/>.
        /// </summary>
        public bool HitsLineSegment(PointD start, PointD end, double epsilon)
        {
            return GeometryUtilities.HitsSegment(start.X, start.Y, end.X, end.Y, x, y, epsilon);
        }

        /// <summary>
        /// Determines whether this point lies on the polyline through <paramref name="points"/> within <paramref name="epsilon"/>.
        /// </summary>
        public bool HitsPolyline([NotNull] IEnumerable<IPoint> points, double epsilon)
        {
            // With fewer than two points there is no segment, and the result is false.
            using (IEnumerator<IPoint> enumerator = points.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    IPoint previous = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        IPoint current = enumerator.Current;
                        if (GeometryUtilities.HitsSegment(previous.X, previous.Y, current.X, current.Y, x, y, epsilon))
                        {
                            return true;
                        }
                        previous = current;
                    }
                }
            }
            return false;
        }

        public bool Equals(PointD other)
        {
            return other.x == x && other.y == y;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // Only exact PointD instances compare equal; a boxed PointD passes this check.
            if (obj.GetType() != typeof(PointD))
            {
                return false;
            }
            return Equals((PointD)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR keeps (a, b) and (b, a) from always sharing a
            // hash.
            return (x.GetHashCode() * 397) ^ y.GetHashCode();
        }

        /// <summary>
        /// Returns this point moved into the given rectangle, or this point if the rectangle is empty.
        /// </summary>
        public PointD GetConstrained(RectD rectangle)
        {
            // An empty rectangle leaves the point unchanged instead of clamping it.
            if (rectangle.IsEmpty())
            {
                return this;
            }
            double constrainedX = x;
            double constrainedY = y;
            if (constrainedX < rectangle.X)
            {
                constrainedX = rectangle.X;
            }
            else if (constrainedX > rectangle.MaxX)
            {
                constrainedX = rectangle.MaxX;
            }
            if (constrainedY < rectangle.Y)
            {
                constrainedY = rectangle.Y;
            }
            else if (constrainedY > rectangle.MaxY)
            {
                constrainedY = rectangle.MaxY;
            }
            return new PointD(constrainedX, constrainedY);
        }

        /// <summary>
        /// Determines whether both coordinates differ from the given point's by at most <paramref name="epsilon"/>.
        /// </summary>
        public bool EqualsEps(PointD other, double epsilon)
        {
            // This compares each axis separately, like a square; IsWithinDistance uses a circular
            // test.
            return Math.Abs(other.x - x) <= epsilon && Math.Abs(other.y - y) <= epsilon;
        }

        internal PointD GetRounded()
        {
            return new PointD(Math.Round(x), Math.Round(y));
        }

        public static PointD Add(PointD point1, PointD point2)
        {
            return point1 + point2;
        }

        public static PointD Subtract(PointD point1, PointD point2)
        {
            return point1 - point2;
        }

        public static PointD Negate(PointD point)
        {
            return -point;
        }

        public static PointD Plus(PointD point)
        {
            return point;
        }

        public static PointD Multiply(PointD point, double factor)
        {
            return point * factor;
        }

        public static PointD Multiply([NotNull] Matrix2D matrix, PointD point)
        {
            return matrix * point;
        }

        public static PointD Divide(PointD point, double divisor)
        {
            return point / divisor;
        }

        /// <summary>
        /// Interpolates linearly between the two points.
        /// </summary>
        public static PointD Interpolate(PointD point1, PointD point2, double ratio)
        {
            // For example, a ratio of 0.25 between (0,0) and (4,8) gives (1,2). Ratios outside
            // 0..1 extrapolate.
            return (1d - ratio) * point1 + ratio * point2;
        }
    }
}
