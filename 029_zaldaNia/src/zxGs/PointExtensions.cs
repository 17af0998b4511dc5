namespace zxGs
{
    using System;
    using System.Windows;
    using zaldaNia.Geometry;

    /// <summary>
    /// Some helper used by Points
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// Sets the values of the <paramref name="point"/> to the coordinates of the
        /// <paramref name="source"/> point.
        /// </summary>
        /// <param name="point">The point to be manipulated.</param>
        /// <param name="source">The point used as the reference.</param>
        public static void SetPoint([NotNull] this IMutablePoint point, PointD source)
        {
            // Both coordinates are assigned separately, so an observer of the point may see X
            // updated before Y.
            point.X = source.X;
            point.Y = source.Y;
        }

        /// <summary>
        /// Sets the values of the <paramref name="point"/> to the given coordinates.
        /// </summary>
        public static void SetPoint([NotNull] this IMutablePoint point, double x, double y)
        {
            point.X = x;
            point.Y = y;
        }

        /// <summary>
        /// Sets the values of the <paramref name="point"/> to the values of the given location.
        /// </summary>
        /// <param name="point">The point to be manipulated.</param>
        /// <param name="location">The location whose value should be be used as the reference.</param>
        public static void SetPoint([NotNull] this IMutablePoint point, [NotNull] IPoint location)
        {
            point.X = location.X;
            point.Y = location.Y;
        }

        /// <summary>
        /// Converts the <paramref name="point"/> into a <see cref="PointD"/>.
        /// </summary>
        /// <param name="point">The point to convert.</param>
        public static PointD ToPointD([NotNull] this IPoint point)
        {
            // This takes a snapshot. Later changes to the point do not affect the returned value.
            return new PointD(point.X, point.Y);
        }

        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        /// <param name="point1">The first point used for the calculation.</param>
        /// <param name="point2">The second point used for the calculation.</param>
        /// <returns>The distance between the two points.</returns>
        public static double GetDistance([NotNull] this IPoint point1, [NotNull] IPoint point2)
        {
            double dx = point1.X - point2.X;
            double dy = point1.Y - point2.Y;
            // Example: (0,0) and (3,4) are 5 apart. A NaN coordinate gives NaN.
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Determines whether the given point has NaN coordinates or not.
        /// </summary>
        internal static bool IsNaN(PointD point)
        {
            // True if either coordinate is NaN.
            return double.IsNaN(point.X) || double.IsNaN(point.Y);
        }
    }
}
