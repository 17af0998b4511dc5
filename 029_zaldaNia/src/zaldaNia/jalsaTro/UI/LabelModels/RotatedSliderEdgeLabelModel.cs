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
  /// bends and its target port): the label lies at a ratio of the segment, counted from the source
  /// or from the target, turned by <see cref="Angle"/>, and along the segment as well while
  /// <see cref="AutoRotationEnabled"/>. Its <see cref="Distance"/> moves it off the segment: relative
  /// to the edge, its center to the segment's right (negative values to its left); otherwise in the
  /// label's up direction, so that a positive distance leaves that gap below the label and a negative
  /// one that gap above it.
  /// </summary>
  public class RotatedSliderEdgeLabelModel : ILabelModel
  {
    public RotatedSliderEdgeLabelModel()
    {
    }

    public RotatedSliderEdgeLabelModel(double distance, double angle, bool distanceRelativeToEdge, bool autoRotationEnabled)
    {
      Distance = distance;
      Angle = angle;
      DistanceRelativeToEdge = distanceRelativeToEdge;
      AutoRotationEnabled = autoRotationEnabled;
    }

    /// <summary>How far the label lies off the segment; the sign chooses the side.</summary>
    public double Distance { get; set; }

    /// <summary>The angle in radians by which the label is turned.</summary>
    public double Angle { get; set; }

    /// <summary>Whether the label is turned along its segment, besides <see cref="Angle"/>.</summary>
    public bool AutoRotationEnabled { get; set; } = true;

    /// <summary>Whether the distance is measured across the segment rather than in the label's up direction.</summary>
    public bool DistanceRelativeToEdge { get; set; } = true;

    /// <summary>
    /// A parameter placing the label at <paramref name="ratio"/> of the segment <paramref name="segmentIndex"/>,
    /// counted from the source; an index past the last segment means the last one.
    /// </summary>
    public ILabelModelParameter CreateDefaultParameter(int segmentIndex, double ratio)
    {
      return new SegmentParameter(this, segmentIndex, ratio, false);
    }

    /// <summary>The same as <see cref="CreateDefaultParameter"/>: segments and ratio counted from the source.</summary>
    public ILabelModelParameter CreateSliderRatioParameter(int segmentIndex, double ratio)
    {
      return CreateDefaultParameter(segmentIndex, ratio);
    }

    /// <summary>Segments counted from the target, the ratio from the segment's end toward its start.</summary>
    public ILabelModelParameter CreateFromTargetSliderRatioParameter(int segmentIndex, double ratio)
    {
      return new SegmentParameter(this, segmentIndex, ratio, true);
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
      PointD point = PointD.Origin;
      PointD direction = new PointD(1, 0);
      var edge = label.Owner as IEdge;
      if (edge != null)
      {
        int count = edge.Bends.Count + 1;
        int index = Math.Max(0, Math.Min(segmentParameter.SegmentIndex, count - 1));
        if (segmentParameter.FromTarget)
          index = count - 1 - index;
        PointD start = PathPoint(edge, index);
        PointD end = PathPoint(edge, index + 1);
        double ratio = segmentParameter.FromTarget ? 1 - segmentParameter.Ratio : segmentParameter.Ratio;
        point = new PointD(start.X + (end.X - start.X) * ratio, start.Y + (end.Y - start.Y) * ratio);
        direction = Direction(start, end, direction);
      }
      return Place(point, direction, label.PreferredSize, Distance, DistanceRelativeToEdge, AutoRotationEnabled, Angle);
    }

    // The points of an edge's path: 0 is the source port, then the bends, then the target port.
    internal static PointD PathPoint(IEdge edge, int i)
    {
      if (i == 0)
        return edge.SourcePort.Location.ToPointD();
      return i <= edge.Bends.Count ? edge.Bends[i - 1].Location.ToPointD() : edge.TargetPort.Location.ToPointD();
    }

    // The unit direction from start to end, or the given one where they coincide.
    internal static PointD Direction(PointD start, PointD end, PointD otherwise)
    {
      double length = Math.Sqrt((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
      return length > 0 ? new PointD((end.X - start.X) / length, (end.Y - start.Y) / length) : otherwise;
    }

    // The label's layout at a point of a segment running in the unit direction.
    internal static IOrientedAnchor Place(PointD point, PointD direction, SizeD size, double distance, bool relativeToEdge,
      bool autoRotation, double angle)
    {
      // Upright is (0, -1); along the segment the up direction is the segment's left normal.
      double upX = 0, upY = -1;
      if (autoRotation)
      {
        upX = direction.Y;
        upY = -direction.X;
      }
      double cos = Math.Cos(angle), sin = Math.Sin(angle);
      double turnedUpX = upX * cos - upY * sin;
      double turnedUpY = upX * sin + upY * cos;
      PointD center;
      if (relativeToEdge)
      {
        // The right of the segment's direction, with the y axis pointing down.
        center = new PointD(point.X - direction.Y * distance, point.Y + direction.X * distance);
      }
      else
      {
        double offset = distance > 0 ? distance + size.Height * 0.5 : distance < 0 ? distance - size.Height * 0.5 : 0;
        center = new PointD(point.X + turnedUpX * offset, point.Y + turnedUpY * offset);
      }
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
      internal readonly bool FromTarget;

      internal SegmentParameter(ILabelModel model, int segmentIndex, double ratio, bool fromTarget)
      {
        this.model = model;
        SegmentIndex = segmentIndex;
        Ratio = ratio;
        FromTarget = fromTarget;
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
