namespace zaldaNia.Canvas.Drawing {
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Media;
  using zaldaNia.Canvas.Geometry.Structs;
  using zaldaNia.Support;
  using zaldaNia.Support.Annotations;

  /// <summary>Interface for objects that have a visual representation.</summary>
  public interface IVisualCreator {
    /// <summary>Creates a <see cref="Visual"/> instance for an item in the given context.</summary>
    [CanBeNull]
    Visual CreateVisual(IPaintContext ctx);

    /// <summary>Updates the visual for an item in the given context.</summary>
    [CanBeNull]
    Visual UpdateVisual(IPaintContext ctx, Visual oldVisual);
  }

  /// <summary>Interface for objects that can determine their bounds in world coordinates.</summary>
  public interface IBoundsProvider {
    /// <summary>Returns the bounds of the associated visual.</summary>
    RectD GetBounds([NotNull] ICanvasContext ctx);
  }

  /// <summary>Interface for objects that can paint their visual representation on demand.</summary>
  public interface IPaintable {
    /// <summary>
    /// Paints the visual representation onto the given drawing context.
    /// </summary>
    void Paint(DrawingContext g, IPaintContext ctx);
  }

  /// <summary>
  /// Delegate for custom paint events.
  /// </summary>
  public delegate void PaintHandler(DrawingContext g, IPaintContext context);

  /// <summary>
  /// Test whether an object is in a certain box.
  /// </summary>
  public interface IBoxHitTester {
    /// <summary>Tests whether this instance is inside the given box.</summary>
    /// <param name="box">The box to test.</param>
    /// <param name="ctx">The context of the object to test.</param>
    bool IsInBox(RectD box, [NotNull] ICanvasContext ctx);
  }

  /// <summary>
  /// Test whether an object is visible in a clip.
  /// </summary>
  public interface IVisibilityTest {
    /// <summary>Tests whether this instance is visible in the given clip.</summary>
    bool IsVisible(RectD clip, [NotNull] ICanvasContext ctx);
  }

  /// <summary>
  /// Test whether an object is hit at a location.
  /// </summary>
  public interface IHitTestable {
    /// <summary>Tests whether this instance is hit at the given location.</summary>
    bool IsHit(PointD p, [NotNull] ICanvasContext ctx);
  }

  /// <summary>
  /// Delegate for hit tests.
  /// </summary>
  public delegate bool HitTestDelegate(PointD location, ICanvasContext context);

  /// <summary>
  /// Determines which figures of a path are filled.
  /// </summary>
  public enum ClosedFigureFillMode {
    /// <summary>
    /// Path is never filled.
    /// </summary>
    Never = 0,

    /// <summary>
    /// Path is always filled.
    /// </summary>
    Always = 1,

    /// <summary>
    /// Path is filled only if it is a closed curve (a figure).
    /// </summary>
    FillClosedFigures = 2
  }

  /// <summary>
  /// The segment type of a path.
  /// </summary>
  public enum PathSegmentType {
    /// <summary>
    /// Points each segment fills in the coordinate array: MoveTo and LineTo one (coords[0..1]),
    /// QuadTo two, CubicTo three.
    /// </summary>
    MoveTo = 0,
    LineTo = 1,
    QuadTo = 2,
    CubicTo = 3,
    /// <summary>
    /// Close carries no coordinates and ends the figure at the point of its last MoveTo.
    /// </summary>
    Close = 4
  }

  /// <summary>
  /// The pattern of a grid.
  /// </summary>
  public enum GridPattern {
    /// <summary>
    /// This is not a flags enum, unlike GridStyles; exactly one pattern applies.
    /// </summary>
    Dots = 0,
    Crosses = 1,
    Lines = 2
  }

  /// <summary>
  /// Enumerables of hit test results.
  /// </summary>
  /// <typeparam name="T">The result type of single hit test results.</typeparam>
  public interface IHitEnumerator<T> {
    /// <summary>
    /// Returns an enumeration of all items at the specified position.
    /// </summary>
    [NotNull]
    IEnumerable<T> EnumerateHits(PointD location);
  }

  /// <summary>
  /// This interface is internal but extends a public one, so only this assembly can use the variant
  /// that takes a context.
  /// </summary>
  internal interface IHitEnumeratorWithContext<T> : IHitEnumerator<T> {
    /// <summary>
    /// Returns an enumeration of all items at the specified position in the given context.
    /// </summary>
    [NotNull]
    IEnumerable<T> EnumerateHitsInContext(PointD location, ICanvasContext context);
  }

  /// <summary>
  /// The context used for painting.
  /// </summary>
  public interface IPaintContext : ICanvasContext {
    /// <summary>Gets the canvas.</summary>
    CanvasControl Canvas { get; }

    /// <summary>Gets the clip.</summary>
    RectD Clip { get; }

    /// <summary>Gets the view transform.</summary>
    Transform ViewTransform { get; }

    /// <summary>Gets the world transform.</summary>
    Transform WorldTransform { get; }

    /// <summary>Gets the transform.</summary>
    Transform Transform { get; }

    /// <summary>Converts a world point to view coordinates.</summary>
    PointD WorldToView(PointD worldPoint);
  }
}
