using System;
using System.ComponentModel;
using System.Windows.Markup;
using zaldaNia.jalsaTro.UI.Model;
using zaldaNia.Canvas.Geometry;
using zaldaNia.jalsaTro.UI.Markup;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using System.Reflection;
using PointD = zaldaNia.Canvas.Geometry.Structs.PointD;

namespace zaldaNia.jalsaTro.UI.LabelModels
{
  /// <summary>
  /// A label model that places the label at a freely selectable position along the edge, displaced 
  /// from its default position by a distance and an angle.
  /// </summary>
  /// <remarks>
  /// <para>
  /// If <see cref="EdgeRelativeAngle"/> is used, the angle is treated as relative to the direction of the edge.
  /// </para>
  /// </remarks>
  [ObfuscationAttribute(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class FreeEdgeLabelModel : Model.ILabelParameterFactory, ILabelModel 
  {
    /// <summary>
    /// When false, the angle is measured from the x-axis; when true, from the direction from source
    /// port to target port.
    /// </summary>
    private bool edgeRelativeAngle;

    /// <summary>
    /// Gets or sets whether or not the angle denotes an angle that is relative to 
    /// the edge tangent.
    /// </summary>
    /// <remarks>
    /// If this is set to false, the angle is considered to be relative to the x-axis.
    /// </remarks>
    [System.ComponentModel.DefaultValue(false)]
    [ObfuscationAttribute(Exclude = true, StripAfterObfuscation = false)]
    public virtual bool EdgeRelativeAngle
    {
      get { return edgeRelativeAngle; }
      set { edgeRelativeAngle = value; }
    }

    /// <summary>
    /// This implementation lets the parameter apply its placement to a new layout.
    /// </summary>
    public IOrientedAnchor GetGeometry(ILabelModelParameter parameter, ILabel label)
    {

      // Only the orientation, size and center of this placeholder survive, because ApplyLayout
      // overwrites them; the 10x10 size is replaced by the label's preferred size.
      OrientedRectangle2 layout = OrientedRectangle2.Create(0.0, 0.0, 10.0, 10.0);
      ((ParameterModelBase<FreeEdgeLabelModel>) parameter).ApplyLayout(this, label, layout);
      return layout;
    }

    /// <summary>
    /// Creates a parameter that places the label at the middle of the edge without distance and angle.
    /// </summary>
    public ILabelModelParameter CreateParameter2()
    {
       // A ratio of 0.5 gives the midpoint between the source and target port locations.
       return CreateParameter(0.5, 0.0, 0.0);
    }

    /// <summary>
    /// No arbitrary context is provided by this implementation.
    /// </summary>
    public virtual ILookupSource GetContext(ILabel label, ILabelModelParameter parameter)
    {
      return Lookups.Empty;
    }

    /// <summary>
    /// Creates and returns a new <see cref="ILabelModelParameter"/> using the specified parameters.
    /// </summary>
    /// <param name="ratio">The position of the label on the edge.</param>
    /// <param name="distance">The distance of the label's anchor point from the edge.</param>
    /// <param name="angle">The angle between the edge tangent or x-axis depending on <see cref="EdgeRelativeAngle"/> and the label's layout.</param>
    /// <returns>a new instance of <see cref="ILabelModelParameter"/> to be used as a parameter.</returns>
    public ILabelModelParameter CreateParameter(double ratio, double distance, double angle)
    {
      return new FreeEdgeLabelModelParameter(this, ratio, distance, angle);
    }

    /// <summary>
    /// Gets and returns this instance for the type <see cref="Model.ILabelParameterFactory"/>.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      if (type == typeof (ILabelParameterFactory)) return this;
      return null;
    }

    /// <summary>
    /// Creates a parameter that places the label as close as possible to the given layout.
    /// </summary>
    public ILabelModelParameter CreateLabelParameter(ILabel label, ILabelModel model, IOrientedAnchor labelLayout)
    {
      IEdge edge = label.Owner as IEdge;
      // Only edge labels are supported, because the placement is derived from the edge's ports.
      if (edge == null) throw new ArgumentException("The owner of the label needs to be an edge.", "owner");
      IPoint p1 = edge.SourcePort.Location;
      IPoint p2 = edge.TargetPort.Location;
      double x1 = p1.X;
      double dx = p2.X - x1;
      // Components below 1e-05 are zeroed, so near-vertical or near-horizontal edges divide by the
      // dominant axis.
      if (System.Math.Abs(dx) < 1e-05) dx = 0.0d;
      double y1 = p1.Y;
      double dy = p2.Y - y1;
      if (System.Math.Abs(dy) < 1e-05) dy = 0.0d; //error margin for imprecision of double values
      FreeEdgeLabelModel labelModel = ((FreeEdgeLabelModel) model);
      // With coincident ports there is no direction to project onto, so the default midpoint
      // parameter is returned.
      if (dx == 0 && dy == 0)
      {
        return labelModel.CreateParameter(0.5, 0d, 0d);
      }
      PointD center = labelLayout.GetCenter();
      // The center is projected onto the infinite line through the source along (dx, dy), so the
      // ratio can fall outside 0..1.
      PointD anchor = center.ClosestPointOnLine(new PointD(x1, y1), new PointD(dx, dy));
      double x = anchor.X;
      double y = anchor.Y;
      double ratio;
      // Dividing by the larger component avoids dividing by zero or a tiny value. Example: source
      // (0,0), target (100,10), anchor x 40 gives ratio 0.4.
      if (System.Math.Abs(dx) > System.Math.Abs(dy))
      {
        ratio = (x - x1) / dx;
      }
      else
      {
        ratio = (y - y1) / dy;
      }
      // This inverts ApplyLayout, which sets the up vector to (sin a, -cos a).
      double angle = System.Math.Atan2(labelLayout.UpX, -labelLayout.UpY);
      // Subtracting the edge direction gives the relative angle that ApplyLayout adds back.
      if (EdgeRelativeAngle) angle -= System.Math.Atan2(dy, dx);
      double distance = (new PointD(x, y) - center).VectorLength;
      // the sign of the distance tells on which side of the edge the label center lies
      bool leftSide = (center.X - x) * dy - dx * (center.Y - y) > 0d;
      // Negating a left-side distance matches ApplyLayout, which offsets by distance along (-dir.y,
      // dir.x).
      return labelModel.CreateParameter(ratio, leftSide ? -distance : distance, angle);
    }

    /// <summary>
    /// A shared instance of this model which uses the defaults and cannot be changed.
    /// Setting <see cref="EdgeRelativeAngle"/> on this instance will cause
    /// an exception to be thrown.
    /// </summary>
    /// <remarks>Don't change values of this instance!</remarks>
    public static readonly FreeEdgeLabelModel Instance = new UnmodifiableFreeEdgeLabelModel();

    /// <summary>
    /// An unmodifiable shared instance.
    /// </summary>
    [DisplayName("FreeEdgeLabelModel")]
    internal class UnmodifiableFreeEdgeLabelModel : FreeEdgeLabelModel 
    {
      public override bool EdgeRelativeAngle
      {
        get { return base.EdgeRelativeAngle; }
        set { throw new NotSupportedException("Cannot change the value for the unmodifiable shared instance."); }
      }
    }

    private class FreeEdgeLabelModelParameter : ParameterModelBase<FreeEdgeLabelModel>, IMarkupProvider 
    {
      private readonly double distance;
      private readonly double angle;
      private readonly double ratio;

      public FreeEdgeLabelModelParameter(FreeEdgeLabelModel model, double ratio, double distance, double angle) : base(model)
      {
        this.distance = distance;
        this.angle = angle;
        this.ratio = ratio;
      }

      public override void ApplyLayout(FreeEdgeLabelModel labelModel, ILabel label, IMutableOrientedAnchor layout)
      {
        IEdge edge = label.Owner as IEdge;
        if (edge == null) 
        {
          // A negative size marks a layout that cannot be placed because the owner is not an edge.
          layout.Width = -1.0d;
          layout.Height = -1.0d;
          return;
        }
        IPoint p1 = edge.SourcePort.Location;
        IPoint p2 = edge.TargetPort.Location;
        double x1 = p1.X;
        double x2 = p2.X - x1;
        double y1 = p1.Y;
        double y2 = p2.Y - y1;
        // The anchor below is computed before normalization, so the ratio applies to the raw
        // port-to-port vector.
        double length = System.Math.Sqrt(x2 * x2 + y2 * y2);
        double x = x1 + x2 * ratio;
        double y = y1 + y2 * ratio;
        // Coincident ports fall back to the x-axis as the direction, and the ratio then moves the
        // anchor by that many units along x.
        if (length <= 0.0) 
        {
          x2 = 1.0d;
          x = x1 + ratio;
          y2 = 0.0d;
        } else
        {
          x2 /= length;
          y2 /= length;

        }

        double layoutAngle = angle;

        if (labelModel.EdgeRelativeAngle) layoutAngle += System.Math.Atan2(y2, x2);

        layout.SetUp(System.Math.Sin(layoutAngle), -System.Math.Cos(layoutAngle));
        layout.Width = label.PreferredSize.Width;
        layout.Height = label.PreferredSize.Height;
        // The offset is perpendicular to the edge direction. Example: direction (1,0) with
        // distance 5 moves the center to y + 5.
        double newX = x - y2 * distance;
        double newY = y + x2 * distance;
        layout.SetCenter(new PointD(newX, newY));
      }


      public override bool Supports(ILabel label)
      {
        return label.Owner is IEdge;
      }

      MarkupExtension IMarkupProvider.ProvideExtension(ITypeDescriptorContext context)
      {
        // The shared instance is written back as null, so serialized markup does not name the
        // default model.
        return new FreeEdgeLabelModelParameterExtension(ratio, distance, angle, Model == Instance ? null : Model);
      }

      public override object Clone()
      {
        // The parameter is immutable, so the clone returns the same instance.
        return this;
      }
    }

  }
}
