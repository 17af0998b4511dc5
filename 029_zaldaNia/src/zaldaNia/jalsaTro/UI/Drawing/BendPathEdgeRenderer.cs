/*
 * Builds the straight-line path of an edge and answers drawing and visibility queries for it.
 * CreatePath moves to the source port, draws a line to each bend in order and ends at the target
 * port; self-loops with fewer than two bends use the base class's self-loop path instead.
 * IsVisible tests each of those segments against a clip widened by the smoothing value. Pen,
 * smoothing and arrows come from the style, and tangent queries go to the path field.
 */
using System;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// Renderer for edge styles whose path runs as a polyline from the source port through the bends
  /// to the target port.
  /// </summary>
  public class BendPathEdgeRenderer : PathBasedEdgeStyleRenderer<IBendPathEdgeStyle> {
    /// <summary>
    /// Creates a new GeometryPath for the current edge.
    /// </summary>
    protected override GeometryPath CreatePath() {
      IListEnumerable<IBend> bends = @item.Bends;
      // A loop means one port at both ends, or two ports owned by the same node; ports whose owner
      // is not an INode only count when they are the same port.
      bool selfLoop = @item.SourcePort == @item.TargetPort
          || (@item.SourcePort.Owner is INode && @item.SourcePort.Owner == @item.TargetPort.Owner);
      // With zero or one bend the loop shape comes from the base class; two or more bends are
      // drawn as given.
      if (selfLoop && bends.Count < 2) {
        return CreateSelfLoopPath(false);
      }
      // Capacity is one point for the source, one for each bend and one for the target, e.g. 3
      // bends give 5 points.
      GeometryPath path = new GeometryPath(bends.Count + 2);
      path.MoveTo(@item.SourcePort.Location);
      if (bends.Count >= 6) {
        foreach (IBend bend in bends) {
          path.LineTo(bend.Location);
        }
      } else {
        for (int i = 0; i < bends.Count; i++) {
          path.LineTo(bends[i].Location);
        }
      }
      path.LineTo(@item.TargetPort.Location);
      return path;
    }

    /// <inheritdoc />
    protected override double GetSmoothing() {
      return style.Smoothing;
    }

    /// <inheritdoc />
    protected override System.Windows.Media.Pen GetPen() {
      return style.Pen;
    }

    /// <inheritdoc />
    public override bool GetTangent(double ratio, out PointD p, out PointD tangent) {
      // Without a path the result is false, with the origin and a unit x tangent as placeholder
      // outputs.
      if (path != null) {
        return path.GetTangent(ratio, out p, out tangent);
      }
      p = PointD.Origin;
      tangent = new PointD(1, 0);
      return false;
    }

    /// <inheritdoc />
    public override bool GetTangent(int segmentIndex, double ratio, out PointD p, out PointD tangent) {
      if (path != null) {
        return path.GetTangent(segmentIndex, ratio, out p, out tangent);
      }
      p = PointD.Origin;
      tangent = new PointD(1, 0);
      return false;
    }

    public override bool IsVisible(RectD clip, ICanvasContext ctx) {
      IPort source = @item.SourcePort;
      IPort target = @item.TargetPort;

      // The test here compares owners directly, without the INode check used in CreatePath.
      if (source == target || source.Owner == target.Owner) {
        // self-loops are handled by the base implementation
        return base.IsVisible(clip, ctx);
      }

      // Example: clip (0,0,100,50) with smoothing 5 is widened to (-5,-5,110,60).
      double smoothing = GetSmoothing();
      double left = clip.X - smoothing;
      double top = clip.Y - smoothing;
      double width = clip.Width + smoothing + smoothing;
      double height = clip.Height + smoothing + smoothing;

      zaldaNia.Canvas.Geometry.IPoint from = source.Location;
      double x1 = from.X;
      double y1 = from.Y;

      // Only the source point is tested against the unwidened clip.
      if (clip.Contains(new PointD(x1, y1))) {
        return true;
      }
      
      IListEnumerable<IBend> bends = @item.Bends;
      if (bends.Count < 8) {
        for (int i = 0; i < bends.Count; i++) {
          zaldaNia.Canvas.Geometry.IPoint to = bends[i].Location;
          double x2 = to.X;
          double y2 = to.Y;
          if (new RectD(left, top, width, height).IntersectsSegment(new PointD(x1, y1), new PointD(x2, y2))) {
            return true;
          }
          // The end of this segment becomes the start of the next one.
          x1 = x2;
          y1 = y2;
        }
      } else {
        foreach (IBend bend in bends) {
          zaldaNia.Canvas.Geometry.IPoint to = bend.Location;
          double x2 = to.X;
          double y2 = to.Y;
          if (new RectD(left, top, width, height).IntersectsSegment(new PointD(x1, y1), new PointD(x2, y2))) {
            return true;
          }
          x1 = x2;
          y1 = y2;
        }
      }

      // The last segment runs from the last bend, or from the source when there are no bends, to
      // the target.
      zaldaNia.Canvas.Geometry.IPoint to2 = target.Location;
      return new RectD(left, top, width, height).IntersectsSegment(new PointD(x1, y1), new PointD(to2.X, to2.Y));
    }

    /// <inheritdoc />
    public override int GetSegmentCount() {
      // n bends split the edge into n+1 segments, so a straight edge has one.
      return @item.Bends.Count + 1;
    }

    /// <inheritdoc />
    protected override IArrowStyle GetTargetArrow() {
      return style.TargetArrow;
    }

    /// <inheritdoc />
    protected override IArrowStyle GetSourceArrow() {
      return style.SourceArrow;
    }
  }
}
