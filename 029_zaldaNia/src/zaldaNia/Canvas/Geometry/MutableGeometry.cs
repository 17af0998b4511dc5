namespace zaldaNia.Canvas.Geometry
{
    /// <summary>
    /// A mutable version of the <see cref="IPoint"/> interface.
    /// </summary>
    public interface IMutablePoint : IPoint, IPointSetter
    {
        /// <summary>
        /// Gets or sets the x-coordinate of this point.
        /// </summary>
        new double X { get; set; }


        /// <summary>
        /// Gets or sets the y-coordinate of this point.
        /// </summary>
        new double Y { get; set; }
    }


    /// <summary>
    /// Interface for setting the coordinates of a point.
    /// </summary>
    public interface IPointSetter
    {

        /// <summary>
        /// Set-only, so writers can take a point without being able to read it.
        /// </summary>
        double X { set; }


        double Y { set; }
    }

    /// <summary>
    /// Interface for setting the size of an object.
    /// </summary>
    public interface ISizeSetter
    {

        /// <summary>
        /// Sets the width.
        /// </summary>
        /// <value>The width.</value>
        double Width { set; }

        /// <summary>
        /// Sets the height.
        /// </summary>
        /// <value>The height.</value>
        double Height { set; }
    }

    /// <summary>
    /// A writable version of the <see cref="ISized"/> interface.
    /// </summary>
    public interface IMutableSize : ISized, ISizeSetter
    {
        /// <summary>
        /// Redeclared with getters and setters to merge ISized and ISizeSetter into one property
        /// each.
        /// </summary>
        new double Width { get; set; }

        new double Height { get; set; }
    }

    /// <summary>
    /// Interface for setting the bounds of an object.
    /// </summary>
    public interface IBoundsSetter
    {
                                     
        /// <summary>
        /// Sets the position and the size together, as x, y, width and height.
        /// </summary>
        void SetBounds(double x, double y, double w, double h);
    }


    /// <summary>
    /// A mutable version of the
    /// <see cref="IAnchor"/>
    /// interface.
    /// </summary>
    public interface IAnchoredBox : IAnchor, IMutableSize
    {
      /// <summary>
      /// Redeclares the anchor coordinates as writable; the up vector changes only through
      /// SetUpVector.
      /// </summary>
      new double AnchorX { get; set; }

      new double AnchorY { get; set; }

      /// <summary>
      /// Sets the up vector (<see cref="IAnchor.UpX"/>,<see cref="IAnchor.UpY"/>).
      /// </summary>
      /// <param name="upx">The x-coordinate of the up vector.</param>
      /// <param name="upy">The y-coordinate of the up vector.</param>
      void SetUpVector(double upx, double upy);

    }

}
