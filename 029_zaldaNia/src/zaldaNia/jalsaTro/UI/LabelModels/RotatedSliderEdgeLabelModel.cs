using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// Slides an edge's label along one segment of the edge (the lines between its source port, its
  /// bends and its target port): the label's center lies at a ratio of the segment (0 at its start, 1
  /// at its end), moved by <see cref="Distance"/> off the segment to its right. The label is turned by
  /// <see cref="Angle"/>, and along the segment as well while <see cref="AutoRotationEnabled"/>.
  /// </summary>
  public class RotatedSliderEdgeLabelModel : ILabelModel
  {
    /// <summary>How far the label's center lies off the segment; negative values lie on its left.</summary>
    public double Distance { get; set; }

    /// <summary>The angle in radians by which the label is turned.</summary>
    public double Angle { get; set; }

    /// <summary>Whether the label is turned along its segment, besides <see cref="Angle"/>.</summary>
    public bool AutoRotationEnabled { get; set; } = true;

    /// <summary>
    /// A parameter placing the label at <paramref name="ratio"/> of the segment <paramref name="segmentIndex"/>,
    /// counted from the source; an index past the last segment means the last one.
    /// </summary>
    public ILabelModelParameter CreateDefaultParameter(int segmentIndex, double ratio)
    {
      return new SegmentParameter(this, segmentIndex, ratio);
    }

    /// <summary>The same as <see cref="CreateDefaultParameter"/>: segments counted from the source.</summary>
    public ILabelModelParameter CreateParameterFromSource(int segmentIndex, double ratio)
    {
      return CreateDefaultParameter(segmentIndex, ratio);
    }

    /// <summary>The middle of the first segment (RotatedSideSliderEdgeLabelModel starts from it).</summary>
    public ILabelModelParameter CreateParameter2()
    {
      return CreateDefaultParameter(0, 0.5);
    }

    /// <inheritdoc />
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      var segmentParameter = (SegmentParameter) parameter;
      SizeD size = label.PreferredSize;
      PointD center = PointD.Origin;
      double dirX = 1, dirY = 0;
      var edge = label.Owner as IEdge;
      if (edge != null)
      {
        int count = edge.Bends.Count + 1;
        int index = Math.Max(0, Math.Min(segmentParameter.SegmentIndex, count - 1));
        PointD start = index == 0 ? edge.SourcePort.Location.ToPointD() : edge.Bends[index - 1].Location.ToPointD();
        PointD end = index == count - 1 ? edge.TargetPort.Location.ToPointD() : edge.Bends[index].Location.ToPointD();
        double ratio = segmentParameter.Ratio;
        center = new PointD(start.X + (end.X - start.X) * ratio, start.Y + (end.Y - start.Y) * ratio);
        double length = Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
        if (length > 0)
        {
          dirX = (end.X - start.X) / length;
          dirY = (end.Y - start.Y) / length;
        }
        // The right of the segment's direction, with the y axis pointing down.
        center = new PointD(center.X - dirY * Distance, center.Y + dirX * Distance);
      }
      // Upright is (0, -1); along the segment the up direction is the segment's left normal.
      double upX = 0, upY = -1;
      if (AutoRotationEnabled)
      {
        upX = dirY;
        upY = -dirX;
      }
      double cos = Math.Cos(Angle), sin = Math.Sin(Angle);
      double turnedUpX = upX * cos - upY * sin;
      double turnedUpY = upX * sin + upY * cos;
      // The anchor is the lower left corner: half the width against the reading direction and half the
      // height against the up direction from the center.
      double rightX = -turnedUpY, rightY = turnedUpX;
      double anchorX = center.X - rightX * size.Width * 0.5 - turnedUpX * size.Height * 0.5;
      double anchorY = center.Y - rightY * size.Width * 0.5 - turnedUpY * size.Height * 0.5;
      return OrientedRectangle2.Create(anchorX, anchorY, size.Width, size.Height, turnedUpX, turnedUpY);
    }

    /// <inheritdoc />
    public ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
    {
      return Lookups.Empty;
    }

    /// <inheritdoc />
    public object Lookup(Type type)
    {
      return null;
    }

    private sealed class SegmentParameter : ILabelModelParameter
    {
      private readonly ILabelModel model;
      internal readonly int SegmentIndex;
      internal readonly double Ratio;

      internal SegmentParameter(ILabelModel model, int segmentIndex, double ratio)
      {
        this.model = model;
        SegmentIndex = segmentIndex;
        Ratio = ratio;
      }

      public ILabelModel Model
      {
        get { return model; }
      }

      public bool Supports(ILabel label)
      {
        return label.Owner is IEdge;
      }

      public object Clone()
      {
        return this;
      }
    }
  }
}
