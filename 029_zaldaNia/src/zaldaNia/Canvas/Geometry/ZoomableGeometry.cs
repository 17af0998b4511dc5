using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Geometry
{
    /// <summary>
    /// Interface for objects that have a size.
    /// </summary>
    public interface ISized
    {

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        double Width { get; }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        double Height { get; }
    }

    /// <summary>
    /// Interface for objects that have a location.
    /// </summary>
    public interface IPoint
    {
        /// <summary>
        /// X and Y are read only here; IMutablePoint adds setters.
        /// </summary>
        double X { get; }

        double Y { get; }
    }

    /// <summary>
    /// A sized object with an anchor and an up vector.
    /// </summary>
    public interface IAnchor : ISized
    {
        double AnchorX { get; }

        double AnchorY { get; }

        /// <summary>
        /// UpX and UpY form the up vector of the box, which sets its orientation.
        /// </summary>
        double UpX { get; }

        double UpY { get; }
    }

    public interface IMovable
    {
        /// <summary>
        /// The result tells whether the move actually happened.
        /// </summary>
        bool Move(PointD delta);
    }

    public enum InsertPosition
    {
        Prepend = 0,
        Append = 1,
    }

    public interface IPointContainer
    {
        /// <summary>
        /// Tests a point in the same coordinate space as the object.
        /// </summary>
        bool Contains(PointD location);
    }
}
