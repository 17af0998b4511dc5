namespace zaldaNia.Canvas.Geometry {
  using zaldaNia.Canvas.Geometry.Structs;

  /// <summary>Objects that can tell whether they contain a point.</summary>
  public interface IPointContainer {
    bool Contains(PointD location);
  }

  /// <summary>Objects that can be moved.</summary>
  public interface IMovable {
    /// <summary>
    /// The argument is an offset from the current position, not a target position.
    /// </summary>
    bool Move(PointD delta);
  }

  /// <summary>Objects whose position can be set.</summary>
  public interface IPositionSettable {
    double X { set; }
    double Y { set; }
  }

  /// <summary>A size.</summary>
  public interface ISize {
    double Width { get; }
    double Height { get; }
  }

  /// <summary>Objects whose size can be set.</summary>
  public interface ISizeSettable {
    double Width { set; }
    double Height { set; }
  }

  /// <summary>A size that can be changed.</summary>
  public interface IMutableSize : ISize, ISizeSettable {
    /// <summary>
    /// The new keyword redeclares the properties with both accessors, so one property serves
    /// ISize's getter and ISizeSettable's setter.
    /// </summary>
    new double Width { get; set; }
    new double Height { get; set; }
  }

  /// <summary>A point.</summary>
  public interface IPoint {
    double X { get; }
    double Y { get; }
  }

  /// <summary>A point that can be changed.</summary>
  public interface IMutablePoint : IPoint, IPositionSettable {
    /// <summary>
    /// The redeclaration joins IPoint's getters and IPositionSettable's setters in the same way.
    /// </summary>
    new double X { get; set; }
    new double Y { get; set; }
  }

  /// <summary>An anchor with an up vector and a size.</summary>
  public interface IOrientedAnchor : ISize {
    double AnchorX { get; }
    double AnchorY { get; }
    double UpX { get; }
    double UpY { get; }
  }

  /// <summary>An oriented anchor that can be changed.</summary>
  public interface IMutableOrientedAnchor : IOrientedAnchor, IMutableSize {
    new double AnchorX { get; set; }
    new double AnchorY { get; set; }
    /// <summary>
    /// Both up-vector components are set in one call, so they are never updated separately.
    /// </summary>
    void SetUp(double upx, double upy);
  }

  /// <summary>Where to insert an item.</summary>
  public enum InsertMode {
    Prepend = 0,
    Append = 1
  }

  /// <summary>Objects whose bounds can be set.</summary>
  public interface IRectangleSetter {
    /// <summary>
    /// The parameters are the position and the size, not two corner points.
    /// </summary>
    void SetBounds(double x, double y, double w, double h);
  }
}
