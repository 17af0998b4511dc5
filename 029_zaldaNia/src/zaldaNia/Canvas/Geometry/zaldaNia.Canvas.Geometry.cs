/*
 * Declares small geometry interfaces that split read and write access to position and size. The
 * mutable variants combine a read-only and a write-only interface and redeclare the properties
 * with new, so a single property exposes getter and setter together.
 */
namespace zaldaNia.Canvas.Geometry {
  public interface IPositionWriter {
    double X { set; }
    double Y { set; }
  }

  public enum InsertPosition {
    Prepend = 0,
    Append = 1,
  }

  public interface ISize {
    double Width { get; }
    double Height { get; }
  }

  public interface ISizeWriter {
    double Width { set; }
    double Height { set; }
  }

  public interface IMutableSize : ISize, ISizeWriter {
    new double Width { get; set; }
    new double Height { get; set; }
  }

  public interface IMovable {
    bool MoveBy(zaldaNia.Canvas.Geometry.Structs.PointD delta);
  }

  public interface IMutablePosition : IReadOnlyPosition, IPositionWriter {
    new double X { get; set; }
    new double Y { get; set; }
  }

  /// <summary>
  /// Adds writable anchor coordinates and an up-vector setter to the read-only oriented size.
  /// </summary>
  public interface IOrientedResizable : IOrientedSize, IMutableSize {
    new double AnchorX { get; set; }
    new double AnchorY { get; set; }
    void SetUpVector(double upx, double upy);
  }

  public interface IOrientedSize : ISize {
    double AnchorX { get; }
    double AnchorY { get; }
    double UpX { get; }
    double UpY { get; }
  }

  public interface ISetBounds {
    void SetBounds(double x, double y, double w, double h);
  }

  public interface IReadOnlyPosition {
    double X { get; }
    double Y { get; }
  }

  public interface IPointContainer {
    bool Contains(zaldaNia.Canvas.Geometry.Structs.PointD location);
  }
}
