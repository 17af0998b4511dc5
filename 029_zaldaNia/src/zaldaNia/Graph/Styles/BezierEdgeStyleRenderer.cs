/*
 * Draws and tests an edge as a chain of cubic Bezier curves. GetOutline turns the point list from
 * BezierEdgeStyleRendererUtil into a GraphicsPath. IsVisible and GetBounds store that path in
 * CachedPath, which the outline segment queries then read; before a path is cached, those queries
 * return zero or a default placement. The pen and arrows come from the bound BezierEdgeStyle.
 * Visibility and bounds combine the stroked path with the bounds of each arrow.
 */
using System;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Geometry;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Style type for edges whose type is Bezier.
  /// </summary>
  public class BezierEdgeStyleRenderer : PathBasedEdgeStyleRenderer<BezierEdgeStyle>
  {
    /// <summary>
    /// Three types get Bezier-specific helpers; all other types go to the base lookup.
    /// </summary>
    public override object Lookup(Type type)
    {
      if (type == typeof(IReversable))
      {
        return BezierReversable.Instance;
      }
      if (type == typeof(IOrthogonalEdgeHelper))
      {
        return new NonOrthogonalEdgeHelper();
      }
      if (type == typeof(IBendCreator))
      {
        return new BezierBendCreator();
      }
      return base.Lookup(type);
    }

    override protected bool ShouldFlipAllowed { get => false; }


    override public bool IsVisible(ICanvasContext context, RectD rectangle)
    {
      // Without a pen the curve itself is never tested, and only the arrows can make the edge
      // visible. This branch also refreshes CachedPath.
      if (GetPen() != null)
      {
        GraphicsPath cachedPath = CachedPath = GetOutline();
        if (cachedPath.Intersects(rectangle, GetPen().Thickness)) return true;
      }

      var arrow = GetSourceArrow();
      if (arrow != null)
      {
        ArrowPlacement? loc = GetSourceArrowPositionAndDirection(GetSourceArrow());
        if (loc != null && rectangle.Intersects(CalculateArrowBounds(context, loc.Value, arrow, true)))
        {
          return true;
        }
      }

      arrow = GetTargetArrow();
      if (arrow != null)
      {

        ArrowPlacement? loc = GetTargetArrowPositionAndDirection(GetTargetArrow());
        if (loc != null && rectangle.Intersects(CalculateArrowBounds(context, loc.Value, arrow, false)))
        {
          return true;
        }
      }
      return false;
    }

    /// <inheritdoc/>
    override public bool IsHit(IInputModeContext context, PointD p)
    {
      Pen pen = GetPen();
      // Tolerance is half the pen thickness plus the hit radius, for example 2 / 2 + 3 = 4. A hit
      // on the curve is then confirmed by the base test.
      if (pen != null && GetOutline().IsHit(p, pen.Thickness * 0.5 + context.HitTestRadius))
      {
        return base.IsHit(context, p);
      }
      return false;
    }

    /// <summary>
    /// Calculate bounds.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    override public RectD GetBounds(ICanvasContext context)
    {
      RectD result;
      if (GetPen() != null)
      {
        var thickness = GetPen().Thickness;
        if (CachedPath == null)
        {
          CachedPath = GetOutline();
        }
        // The path bounds are enlarged by the full pen thickness. A path cached earlier is reused
        // rather than rebuilt.
        result = CachedPath.GetBounds(0.25).GetEnlarged(thickness);
      }
      else
      {
        result = RectD.Empty;
      }
      var sourceArrow = GetSourceArrow();
      // Arrows.None adds nothing; each other arrow's bounds are merged into the result with +.
      if (sourceArrow != null && sourceArrow != Arrows.None) {
        var sourcePlacement = GetSourceArrowPositionAndDirection(sourceArrow);
        if (sourcePlacement != null) {
          result += CalculateArrowBounds(context, sourcePlacement.Value, sourceArrow, true);
        }
      }
      var targetArrow = GetTargetArrow();
      if (targetArrow != null && targetArrow != Arrows.None) {
        var targetPlacement = GetTargetArrowPositionAndDirection(targetArrow);
        if (targetPlacement != null) {
          result += CalculateArrowBounds(context, targetPlacement.Value, targetArrow, false);
        }
      }
      return result;
    }

    private RectD CalculateArrowBounds(ICanvasContext context, ArrowPlacement loc, Arrow arrow, bool atSourcePort) {
      var tip = loc.Point;
      var direction = loc.GetDirection();
      // The arrow's own bounds provider measures it at the placement's tip and direction.
      return arrow.GetBoundsProvider(Edge, atSourcePort, tip, direction).GetBounds(context);
    }


    override public int GetOutlineSegmentCount()
    {
      // Only drawing segments are counted, not the initial move. Example: seven points give one
      // MoveTo and two CubicTo segments, so the count is 2.
      if (CachedPath == null) return 0;
      else
      {
        var it = CachedPath.GetPathSegmentEnumerator();
        int result = 0;
        while (it.MoveNext()) {
          var segmentType = it.GetSegmentType();
          if (segmentType == PathSegmentType.LineTo || segmentType == PathSegmentType.QuadTo || segmentType == PathSegmentType.CubicTo) result++;
        }
        return result;
      }
    }

    /// <summary>
    /// Answer normalized point and tangent.
    /// </summary>
    override public ArrowPlacement? GetOutlineSegmentLocation(double t)
    {
      if (CachedPath == null)
      {
        // With no cached path, the placement is the origin pointing along the positive x axis.
        return new ArrowPlacement(PointD.Origin, new(1, 0));
      }
      return CachedPath.GetAnchorLocation(t);
    }

    /// <summary>
    /// Answer normalized point and tangent.
    /// </summary>
    override public ArrowPlacement? GetOutlineSegmentLocation(int index, double t)
    {
      if (CachedPath == null)
      {
        return new ArrowPlacement(PointD.Origin, new(1, 0));
      }
      return CachedPath.GetAnchorLocation(index, t);
    }

    /// <summary>
    /// Creates the Bezier path of the edge.
    /// </summary>
    override protected GraphicsPath GetOutline()
    {
      var edge = Edge;
      var points = BezierEdgeStyleRendererUtil.GetBezierPath(edge);
      var npath = new GraphicsPath(points.Count / 2 + 1);
      // Fewer than two points give an empty path; exactly two give a straight line.
      if (points.Count < 2)
      {
        return npath;
      }
      if (points.Count == 2)
      {
        npath.MoveTo(points[0]);
        npath.LineTo(points[1]);
        return npath;
      }
      {
        npath.MoveTo(points[0]);
        // After the start point, each group of three points (two controls and an end) becomes one
        // cubic curve. Indices past the last point are clamped to it. Example: six points (s 5)
        // give curves through 1,2,3 and then 4,5,5.
        var s = points.Count - 1;
        for (var i = 0; i < s; i += 3)
        {
          IPoint p = points[i + 1];
          var q = Math.Min(s, i + 2);
          var r = Math.Min(s, i + 3);
          npath.BezierTo(p, points[q], points[r]);
        }
      }
      return npath;
    }

    /// <inheritdoc/>
    override protected Arrow GetTargetArrow()
    {
      return Style.TargetArrow;
    }

    /// <inheritdoc/>
    override protected Arrow GetSourceArrow()
    {
      return Style.SourceArrow;
    }

    /// <inheritdoc/>
    override protected Pen GetPen()
    {
      return Style.Pen;
    }


    sealed class NonOrthogonalEdgeHelper : OrthogonalEdgeHelper
    {
      public override bool ShouldEditOrthogonally(IInputModeContext context, IModelItem item)
      {
        // Always false, so bends of this edge are never edited orthogonally.
        return false;
      }
    }
  }
}
