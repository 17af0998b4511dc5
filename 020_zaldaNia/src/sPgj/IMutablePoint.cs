using System;

namespace sPgj
{
    /// <summary>
    /// Object whose coordinates can be read and modified.
    /// </summary>
    public interface IMutablePoint
    {
        /// <summary>
        /// Gets the X coordinate.
        /// </summary>
        double X { get; }

        /// <summary>
        /// Gets the Y coordinate.
        /// </summary>
        double Y { get; }

        /// <param name="x">Value for the X coordinate.</param>
        /// <param name="y">Value for the Y coordinate.</param>
        void SetCoordinates(double x, double y);

        /// <param name="x">Value for the X coordinate.</param>
        /// <param name="y">Value for the Y coordinate.</param>
        void AdjustCoordinates(double x, double y);
    }
}
