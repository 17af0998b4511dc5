using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// Places an edge's label centered on the edge's path at a ratio of its length (0 at the source, 1 at the
  /// target), turned along the path there. Without a path the label lies upright between the edge's ports.
  /// </summary>
  public class RotatingEdgeLabelModel : ILabelModel
  {
    /// <summary>A parameter placing the label at <paramref name="ratio"/> of the edge's path.</summary>
    public ILabelModelParameter CreateRatioParameter(double ratio)
    {
      return new RatioParameter(this, ratio);
    }

    /// <summary>The middle of the edge's path.</summary>
    public ILabelModelParameter CreateParameter2()
    {
      return CreateRatioParameter(0.5);
    }

    /// <inheritdoc />
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      double ratio = ((RatioParameter) parameter).Ratio;
      PointD center = PointD.Origin;
      PointD direction = new PointD(1, 0);
      bool alongPath = false;
      var edge = label.Owner as IEdge;
      if (edge != null)
      {
        var path = edge.Lookup(typeof(IPathMeasure)) as IPathMeasure;
        PointD point, tangent;
        if (path != null && path.GetTangent(ratio, out point, out tangent) && (tangent.X != 0 || tangent.Y != 0))
        {
          double length = Math.Sqrt(tangent.X * tangent.X + tangent.Y * tangent.Y);
          center = point;
          direction = new PointD(tangent.X / length, tangent.Y / length);
          alongPath = true;
        }
        else
        {
          PointD source = edge.SourcePort.Location.ToPointD();
          PointD target = edge.TargetPort.Location.ToPointD();
          center = new PointD(source.X + (target.X - source.X) * ratio, source.Y + (target.Y - source.Y) * ratio);
        }
      }
      // Centered on the point, turned along the path where there is one, upright otherwise.
      return RotatedSliderEdgeLabelModel.Place(center, direction, label.PreferredSize, 0, true, alongPath, 0);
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

    private sealed class RatioParameter : ILabelModelParameter, Markup.IMarkupProvider
    {
      private readonly ILabelModel model;
      internal readonly double Ratio;

      internal RatioParameter(ILabelModel model, double ratio)
      {
        this.model = model;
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

      /// <summary>The markup that reads the parameter back: its ratio on its model.</summary>
      public System.Windows.Markup.MarkupExtension ProvideExtension(System.ComponentModel.ITypeDescriptorContext context)
      {
        return new Markup.RotatingEdgeLabelModelParameterExtension(Ratio, model);
      }
    }
  }
}
