/*
 * Contracts for painting, bounds, visibility, box and point hit tests of canvas items. Most take
 * an ICanvasContext, so answers can depend on zoom and hit-test radius; IPaintContext adds the
 * clip, transforms and world-to-view mapping used while painting.
 */
using System.Collections.Generic;
using System.Windows.Media;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// Unlike EnumerateHits from IHitProvider, this variant also receives the canvas context for the
  /// hit query.
  /// </summary>
  internal interface IContextHitTester<T> : IHitProvider<T>
  {
    [NotNull]
    IEnumerable<T> EnumerateHitsWithContext(PointD location, ICanvasContext context);
  }

  public interface IBoundsProvider
  {
    RectD GetBounds([NotNull] ICanvasContext ctx);
  }

  public delegate bool PointHitTestHandler(PointD location, ICanvasContext context);

  public interface IPainter
  {
    void Paint(DrawingContext g, IPaintContext ctx);
  }

  public enum GridStyle
  {
    Dots = 0,
    Crosses = 1,
    Lines = 2,
  }

  public interface IVisibilityTest
  {
    bool IsVisible(RectD clip, [NotNull] ICanvasContext ctx);
  }

  public delegate void PaintHandler(DrawingContext g, IPaintContext context);

  /// <summary>
  /// Tells whether a path is filled never, always, or only where its figures are closed.
  /// </summary>
  public enum FillMode
  {
    Never = 0,
    Always = 1,
    FillClosedFigures = 2,
  }

  public enum PathSegmentType
  {
    MoveTo = 0,
    LineTo = 1,
    QuadTo = 2,
    CubicTo = 3,
    /// <summary>
    /// Close ends the current figure back at its start point and carries no coordinates of its own.
    /// </summary>
    Close = 4,
  }

  public interface IHitTestable
  {
    bool IsHit(PointD p, [NotNull] ICanvasContext ctx);
  }

  public interface IHitProvider<T>
  {
    [NotNull]
    IEnumerable<T> EnumerateHits(PointD location);
  }

  public interface IBoxTest
  {
    bool IsInBox(RectD box, [NotNull] ICanvasContext ctx);
  }

  public interface IPaintContext : ICanvasContext
  {
    CanvasControl Canvas { get; }

    RectD Clip { get; }

    Transform ViewTransform { get; }

    Transform WorldTransform { get; }

    Transform Transform { get; }

    PointD WorldToView(PointD worldPoint);
  }
}
