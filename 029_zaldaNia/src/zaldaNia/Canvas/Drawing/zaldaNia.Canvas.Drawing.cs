/*
 * Declares the rendering and hit-testing contracts for canvas content: creating or updating
 * visuals, painting, bounds, visibility, box and point tests, and hit enumeration. Most tests take
 * an ICanvasContext, which supplies zoom and hit-test radius, and IRenderContext extends it with
 * the canvas, clip and transforms available while rendering.
 */
namespace zaldaNia.Canvas.Drawing {
  public delegate bool PointHitPredicate(zaldaNia.Canvas.Geometry.Structs.PointD location, ICanvasContext context);

  public delegate void RenderHandler(System.Windows.Media.DrawingContext g, IRenderContext context);

  public interface IHitTestable {
    bool IsHit(zaldaNia.Canvas.Geometry.Structs.PointD p, [zaldaNia.Support.Annotations.NotNull] ICanvasContext ctx);
  }

  public interface IVisualCreator {
    [zaldaNia.Support.Annotations.CanBeNull]
    System.Windows.Media.Visual CreateVisual(IRenderContext ctx);
    /// <summary>
    /// UpdateVisual receives the visual created earlier, and like CreateVisual its result is
    /// annotated as possibly null.
    /// </summary>
    [zaldaNia.Support.Annotations.CanBeNull]
    System.Windows.Media.Visual UpdateVisual(IRenderContext ctx, System.Windows.Media.Visual oldVisual);
  }

  public enum RenderPolicy {
    Never = 0,
    Always = 1,
    FillClosedFigures = 2,
  }

  /// <summary>
  /// Because it extends ICanvasContext, a render context can be passed wherever a hit test, bounds
  /// or visibility query expects a context.
  /// </summary>
  public interface IRenderContext : ICanvasContext {
    CanvasControl Canvas { get; }
    zaldaNia.Canvas.Geometry.Structs.RectD Clip { get; }
    System.Windows.Media.Transform ViewTransform { get; }
    System.Windows.Media.Transform WorldTransform { get; }
    System.Windows.Media.Transform Transform { get; }
    zaldaNia.Canvas.Geometry.Structs.PointD WorldToView(zaldaNia.Canvas.Geometry.Structs.PointD worldPoint);
  }

  /// <summary>
  /// The segment values are set explicitly, so reordering the members does not change their
  /// numbers.
  /// </summary>
  public enum PathSegmentType {
    MoveTo = 0,
    LineTo = 1,
    QuadTo = 2,
    CubicTo = 3,
    Close = 4,
  }

  public interface IPaintable {
    void Paint(System.Windows.Media.DrawingContext g, IRenderContext ctx);
  }

  public interface IVisibilityTest {
    bool IsVisible(zaldaNia.Canvas.Geometry.Structs.RectD clip, [zaldaNia.Support.Annotations.NotNull] ICanvasContext ctx);
  }

  public interface IBoxTest {
    bool IsInBox(zaldaNia.Canvas.Geometry.Structs.RectD box, [zaldaNia.Support.Annotations.NotNull] ICanvasContext ctx);
  }

  /// <summary>
  /// Internal extension of hit enumeration whose hits may also depend on a canvas context, not just
  /// the location.
  /// </summary>
  internal interface IContextualHitTester<T> : IHitEnumerable<T> {
    [zaldaNia.Support.Annotations.NotNull]
    System.Collections.Generic.IEnumerable<T> EnumerateContextHits(zaldaNia.Canvas.Geometry.Structs.PointD location, ICanvasContext context);
  }

  public interface IBoundsProvider {
    zaldaNia.Canvas.Geometry.Structs.RectD GetBounds([zaldaNia.Support.Annotations.NotNull] ICanvasContext ctx);
  }

  public enum GridPointShape {
    Dots = 0,
    Crosses = 1,
    Lines = 2,
  }

  public interface IHitEnumerable<T> {
    [zaldaNia.Support.Annotations.NotNull]
    System.Collections.Generic.IEnumerable<T> EnumerateHits(zaldaNia.Canvas.Geometry.Structs.PointD location);
  }
}
