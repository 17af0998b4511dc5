namespace zaldaNia.Graph.LabelModels;

using System;
using System.Reflection;
using System.Windows.Markup;
using zaldaNia.Geometry;
using zaldaNia.GraphML;
using zxGs;

/// <summary>
/// A label model that places their labels at arbitrary coordinates.
/// </summary>
[Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
[GraphML(Name="FreeLabelModel")]
[SingletonSerialization]
public class FreeLabelModel : Sxs8, Rxs3, VxaX {
  /// <summary>
  /// Mirrors a layout object by reference, so any later change to that object moves the label.
  /// </summary>
  private class LayoutParameter :
    Q3Ae<FreeLabelModel> {
    private readonly qxot layout;

    public LayoutParameter(FreeLabelModel model,
                           qxot layout)
    : base(model) {
      this.layout = layout;
    }

    public override bool S0L2(sxyv label) {
      return true;
    }

    public override void B0Nw(FreeLabelModel model, sxyv label, Q3OG rectangle) {
      // Copies the anchor, the up vector and then the size, so the result matches the referenced
      // layout exactly.
      G3OP.d3OV(rectangle, G3OP.J3Og(layout));
      G3OP.K3Ox(rectangle, G3OP.v3OE(layout));
      D3EN.Resize((Gxh4)rectangle, (fxog)layout);
    }

    /// <summary>
    /// Instances are immutable, so returning this is enough for a clone.
    /// </summary>
    public override object Clone() {
      return this;
    }
  }

  private class PointParameter :
    Q3Ae<FreeLabelModel>, YxLp {
    private readonly double angle;
    private readonly double x;
    private readonly double y;

    internal PointParameter(FreeLabelModel model,
                            double x,
                            double y,
                            double angle)
    : base(model) {
      this.x = x;
      this.y = y;
      this.angle = angle;
    }

    public override void B0Nw(FreeLabelModel model,
                              sxyv label,
                              Q3OG rectangle) {
      rectangle.AnchorX = x;
      rectangle.AnchorY = y;
      rectangle.Width = label.PreferredSize.Width;
      rectangle.Height = label.PreferredSize.Height;
      // Up vector from the angle: angle 0 gives (0, -1), an upright label. Angle pi/2 gives (1,
      // 0).
      rectangle.P0LQ(Math.Sin(angle),
                     -Math.Cos(angle));
    }

    public override bool S0L2(sxyv label) {
      return true;
    }

    public override object Clone() {
      return this;
    }

    bool YxLp.B0yf(exai context,
                   object value) {
      return true;
    }

    MarkupExtension YxLp.d0yd(
        exai context,
        object value) {
      zaldaNia.Geometry.PointD location = new PointD(x,
                                                   y);
      double parameterAngle = angle;
      // The singleton model is written as null, so markup omits it and a reader falls back to
      // Instance.
      Rxs3 model = G0Lv() == FreeLabelModel.Instance ? null : G0Lv();
      return
          new zaldaNia.Markup.Common.FixedLabelModelParameterExtension(location,
                                                                     parameterAngle,
                                                                     model);
    }
  }

  private class AnchoredParameter :
    Q3Ae<FreeLabelModel>, YxLp {
    private readonly double angle;
    private readonly jxy3 anchor;

    internal AnchoredParameter(FreeLabelModel model,
                               jxy3 anchor,
                               double angle)
    : base(model) {
      this.anchor = anchor;
      this.angle = angle;
    }

    /// <summary>
    /// Same geometry as PointParameter, but the anchor is read from the jxy3 on each call, so
    /// moving it moves the label.
    /// </summary>
    public override void B0Nw(FreeLabelModel model,
                              sxyv label,
                              Q3OG rectangle) {
      rectangle.AnchorX = anchor.X;
      rectangle.AnchorY = anchor.Y;
      rectangle.Width = label.PreferredSize.Width;
      rectangle.Height = label.PreferredSize.Height;
      rectangle.P0LQ(Math.Sin(angle),
                     -Math.Cos(angle));
    }

    public override bool S0L2(sxyv label) {
      return true;
    }

    public override object Clone() {
      return this;
    }

    bool YxLp.B0yf(exai context,
                   object value) {
      return true;
    }

    MarkupExtension YxLp.d0yd(
        exai context,
        object value) {
      jxy3 location = anchor;
      double parameterAngle = angle;
      Rxs3 model = G0Lv() == FreeLabelModel.Instance ? null : G0Lv();
      return
          new zaldaNia.Markup.Common.AnchoredLabelModelParameterExtension(location,
                                                                        parameterAngle,
                                                                        model);
    }
  }

  /// <summary>
  /// Gets the singleton instance of this class.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
  [Fxfb]
  [GraphML(Name="Instance")]
  public static readonly FreeLabelModel Instance = new FreeLabelModel();

  /// <summary>
  /// Calculates the geometry of a label for the given parameter.
  /// </summary>
  /// <param name="label">The label.</param>
  /// <param name="parameter">The parameter of this model.</param>
  /// <returns>The layout of the label.</returns>
  public qxot R0LH(sxyv label, Tx8L parameter) {
    // Placeholder 10x10 upright rectangle. B0Nw overwrites the anchor, size and up vector.
    m3lT layout = new m3lT(0.0, 0.0, 10.0, 10.0, 0.0, -1.0);
    ((Q3Ae<FreeLabelModel>)parameter).B0Nw(this, label, layout);
    return layout;
  }

  /// <summary>
  /// Returns the model parameters for a free floating label.
  /// </summary>
  /// <returns>A parameter at the origin without rotation.</returns>
  public Tx8L V0LJ() {
    // Default parameter: anchor at the origin, no rotation, so the label's lower left corner sits
    // at (0, 0).
    return z3qu(PointD.Origin,
                0.0);
  }

  /// <summary>
  /// Returns the context for the given label and parameter.
  /// </summary>
  public virtual VxaX GetContext(sxyv label,
                                 Tx8L parameter) {
    return hx8r.ix82;
  }

  /// <summary>
  /// Gets a parameter that places a label at the specified
  /// world coordinates.
  /// </summary>
  /// <param name="location">The World Coordinates.</param>
  /// <param name="angle">The optional angle of the label in radians.</param>
  /// <returns>The label model parameter.</returns>
  [Fxfb]
  public Tx8L z3qu(PointD location, double angle = 0) {
    return new PointParameter(this, location.X,
                              location.Y, angle);
  }

  /// <summary>
  /// Creates a <see cref="Tx8L"/> instance that returns label layout
  /// parameters representing the specified layout.
  /// </summary>
  /// <param name="layout">The layout for which to return parameters.</param>
  /// <returns>A parameter representing the specific layout.</returns>
  [Fxfb]
  public Tx8L h3qz([Fxfb] qxot layout) {
    // The layout is kept by reference and dereferenced on every placement, so null would only fail
    // later.
    if (layout == null) {
      throw new ArgumentNullException("layout");
    }
    return new LayoutParameter(this, layout);
  }

  /// <summary>
  /// Gets a parameter that places a label at the specified
  /// location in world coordinates.
  /// </summary>
  /// <param name="location">The World Coordinates location.</param>
  /// <param name="angle">The optional angle of the label in radians.</param>
  /// <returns>The label model parameter.</returns>
  [Fxfb]
  public Tx8L p3OW([Fxfb] jxy3 location,
                   double angle = 0) {
    // The anchor is dereferenced on every placement, so null is rejected up front.
    if (location == null) {
      throw new ArgumentNullException("location");
    }
    return new AnchoredParameter(this, location, angle);
  }

  public virtual object Lookup(Type type) {
    if (type == typeof(Sxs8)) {
      return this;
    }
    if (type == typeof(ExsG)) {
      return UgCS.fgCa;
    }
    // Other types are not supported here and return null.
    return null;
  }

  /// <summary>
  /// Creates or returns a parameter representing the layout of a given label
  /// and its current location.
  /// </summary>
  /// <param name="label">The label.</param>
  /// <param name="model">The label model.</param>
  /// <param name="layout">The current layout of the label.</param>
  /// <returns>the label layout parameter.</returns>
  Tx8L Sxs8.p04q(sxyv label,
                 Rxs3 model,
                 qxot layout) {
    // Throws InvalidCastException if the model is not a FreeLabelModel.
    FreeLabelModel freeModel = (FreeLabelModel)model;

    m3lT rectangle = new m3lT(layout);
    // The label's preferred size replaces the layout size, and the rectangle is then re-centered
    // on the old center. This keeps the label in place when its size differs from the current
    // layout.
    rectangle.Width = label.PreferredSize.Width;
    rectangle.Height = label.PreferredSize.Height;

    G3OP.s3O3(rectangle, G3OP.W3Oe(layout));
    // Inverse of the angle in PointParameter: up (0, -1) gives atan2(0, 1) = 0.
    return freeModel.z3qu(G3OP.J3Og(rectangle),
                          Math.Atan2(rectangle.UpX,
                                     -rectangle.UpY));
  }
}
