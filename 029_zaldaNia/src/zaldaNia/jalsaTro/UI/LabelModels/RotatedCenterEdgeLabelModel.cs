using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// Places an edge's label at the middle of the edge's path (half its length along the segments between its
  /// source port, its bends and its target port), turned by its angle and moved by its distance in the label's up
  /// direction as <see cref="RotatedSliderEdgeLabelModel"/> measures a distance that is not relative to the edge.
  /// </summary>
  public class RotatedCenterEdgeLabelModel : ILabelModel
  {
    private double distance;
    private double angle;

    public RotatedCenterEdgeLabelModel(double distance, double angle)
    {
      this.distance = distance;
      this.angle = angle;
    }

    public void SetAngle(double angle)
    {
      this.angle = angle;
    }

    public void SetDistance(double distance)
    {
      this.distance = distance;
    }

    /// <summary>A parameter placing the label at the middle of the edge's path.</summary>
    public ILabelModelParameter CreateCenterRatioParameter()
    {
      return new CenterParameter(this);
    }

    /// <inheritdoc />
    public ILabelModelParameter CreateParameter2()
    {
      return CreateCenterRatioParameter();
    }

    /// <inheritdoc />
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      PointD point = PointD.Origin;
      PointD direction = new PointD(1, 0);
      var edge = label.Owner as IEdge;
      if (edge != null)
      {
        int count = edge.Bends.Count + 1;
        double length = 0;
        for (int i = 0; i < count; i++)
          length += RotatedSliderEdgeLabelModel.PathPoint(edge, i).DistanceTo(RotatedSliderEdgeLabelModel.PathPoint(edge, i + 1));
        double rest = length / 2;
        for (int i = 0; i < count; i++)
        {
          PointD start = RotatedSliderEdgeLabelModel.PathPoint(edge, i);
          PointD end = RotatedSliderEdgeLabelModel.PathPoint(edge, i + 1);
          double segment = start.DistanceTo(end);
          if (rest <= segment || i == count - 1)
          {
            double ratio = segment > 0 ? Math.Min(1, rest / segment) : 0;
            point = new PointD(start.X + (end.X - start.X) * ratio, start.Y + (end.Y - start.Y) * ratio);
            direction = RotatedSliderEdgeLabelModel.Direction(start, end, direction);
            break;
          }
          rest -= segment;
        }
      }
      return RotatedSliderEdgeLabelModel.Place(point, direction, label.PreferredSize, distance, false, false, angle);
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

    private sealed class CenterParameter : ILabelModelParameter
    {
      private readonly ILabelModel model;

      internal CenterParameter(ILabelModel model)
      {
        this.model = model;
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
