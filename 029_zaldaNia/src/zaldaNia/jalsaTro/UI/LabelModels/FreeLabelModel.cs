using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// Places a label freely, whatever its owner: its anchor (the lower left corner) at a point and turned by
  /// an angle, in its preferred size; or exactly on a given oriented rectangle.
  /// </summary>
  public class FreeLabelModel : ILabelModel
  {
    /// <summary>The shared instance.</summary>
    public static readonly FreeLabelModel Instance = new FreeLabelModel();

    /// <summary>A parameter placing the label's anchor at <paramref name="anchor"/>, turned by <paramref name="angle"/> (radians).</summary>
    public ILabelModelParameter CreateAnchorParameter(PointD anchor, double angle)
    {
      return new AnchorParameter(this, anchor, angle);
    }

    /// <summary>
    /// A parameter placing the label's anchor at <paramref name="location"/>, read anew each time, so the label follows
    /// the point; turned by <paramref name="angle"/> (radians).
    /// </summary>
    public ILabelModelParameter CreateLocationParameter(IPoint location, double angle)
    {
      return new AnchorParameter(this, location, angle);
    }

    /// <summary>A parameter placing the label exactly on <paramref name="layout"/>: its anchor, orientation and size.</summary>
    public ILabelModelParameter CreateOrientedRectangleParameter(IOrientedAnchor layout)
    {
      return new RectangleParameter(this, OrientedRectangle2.Create(layout));
    }

    /// <inheritdoc />
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {
      var rectangle = parameter as RectangleParameter;
      if (rectangle != null)
      {
        return OrientedRectangle2.Create(rectangle.Layout);
      }
      var anchor = (AnchorParameter) parameter;
      SizeD size = label.PreferredSize;
      OrientedRectangle2 layout = OrientedRectangle2.Create(anchor.Anchor.X, anchor.Anchor.Y, size.Width, size.Height);
      layout.Angle = anchor.Angle;
      return layout;
    }

    /// <summary>The anchor at the origin, upright.</summary>
    public ILabelModelParameter CreateParameter2()
    {
      return CreateAnchorParameter(PointD.Origin, 0);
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

    private sealed class AnchorParameter : ILabelModelParameter
    {
      private readonly ILabelModel model;
      internal readonly IPoint Anchor;
      internal readonly double Angle;

      internal AnchorParameter(ILabelModel model, IPoint anchor, double angle)
      {
        this.model = model;
        Anchor = anchor;
        Angle = angle;
      }

      public ILabelModel Model
      {
        get { return model; }
      }

      public bool Supports(ILabel label)
      {
        return true;
      }

      public object Clone()
      {
        return this;
      }
    }

    private sealed class RectangleParameter : ILabelModelParameter
    {
      private readonly ILabelModel model;
      internal readonly IOrientedAnchor Layout;

      internal RectangleParameter(ILabelModel model, IOrientedAnchor layout)
      {
        this.model = model;
        Layout = layout;
      }

      public ILabelModel Model
      {
        get { return model; }
      }

      public bool Supports(ILabel label)
      {
        return true;
      }

      public object Clone()
      {
        return this;
      }
    }
  }
}
