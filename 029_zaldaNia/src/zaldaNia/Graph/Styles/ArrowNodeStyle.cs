using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// An <see cref="INodeStyle"/> implementation that paints the node with an arrow shape. 
  /// </summary>	
  /// <remarks>
  /// <para>Different <see cref="ArrowStyleShape">shapes</see> of the arrow can be chosen:
  /// <see cref="ArrowStyleShape.Arrow">Arrow</see>, <see cref="ArrowStyleShape.NotchedArrow">NotchedArrow</see>,
  /// <see cref="ArrowStyleShape.DoubleArrow">DoubleArrow</see>, <see cref="ArrowStyleShape.Trapezoid">Trapezoid</see>
  /// and <see cref="ArrowStyleShape.Parallelogram">Parallelogram</see>.
  /// </para><para>
  /// In addition, the node style can have 4 different <see cref="ArrowNodeDirection">directions</see>.
  /// </para>
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class ArrowNodeStyle : INodeStyle, ICloneable
  {
    /// <summary>
    /// Holds the renderer instance used for rendering this style's visualization.
    /// </summary>
    private readonly ArrowNodeRenderer renderer;

    private ArrowStyleShape shape;

    private ArrowNodeDirection direction;

    private double angle;

    private double shaftRatio;

    private Pen pen;

    private Brush brush;

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrowNodeStyle"/> class.
    /// </summary>
    public ArrowNodeStyle()
      : this(new ArrowNodeRenderer())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ArrowNodeStyle"/> class.
    /// </summary>
    /// <param name="renderer">The renderer instance.</param>
    public ArrowNodeStyle([Preserve] ArrowNodeRenderer renderer)
    {
      // The renderer cannot be null, because Renderer returns this field and every other use of
      // the style goes through it.
      if (renderer == null)
        throw new ArgumentNullException("renderer");

      this.renderer = renderer;


      // These defaults must match the DefaultValue attributes on the properties below, so that a
      // serializer which skips default values rebuilds the same look.
      Shape = ArrowStyleShape.Arrow;
      Direction = ArrowNodeDirection.Right;
      // The angle is PI / 4, so tan(angle) = 1 and the head length is half the node's cross size,
      // bounded by ArrowNodeRenderer.GetCrop.
      Angle = System.Math.PI / 4;
      // The shaft takes one third of the cross size. The renderer clamps this ratio to the range 0
      // to 1 before using it.
      ShaftRatio = 1.0 / 3;
      Pen = Pens.Black;
      Brush = Brushes.White;
    }

    /// <summary>
    /// Gets or sets an enum value representing the shape of the arrow.
    /// </summary>
    [DefaultValue(typeof(ArrowStyleShape), "Arrow")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ArrowStyleShape Shape {
      get { return shape; }
      set { shape = value; }
    }

    /// <summary>
    /// Gets or sets an enum value representing the direction of the arrow.
    /// </summary>
    [DefaultValue(typeof(ArrowNodeDirection), "Right")]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public ArrowNodeDirection Direction {
      get { return direction; }
      set { direction = value; }
    }

    /// <summary>
    /// Gets or sets the rotation angle.
    /// </summary>
    [DefaultValue(System.Math.PI / 4)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double Angle {
      get { return angle; }
      set { angle = value; }
    }

    /// <summary>
    /// Gets or sets the shaft ratio.
    /// </summary>
    [DefaultValue(1.0 / 3)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public double ShaftRatio {
      get { return shaftRatio; }
      set { shaftRatio = value; }
    }

    /// <summary>
    /// Gets or sets the pen.
    /// </summary>
    [DefaultValue(typeof(DefaultPaint), "System.Drawing.Pens.Black")]
    [Lookup]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public Pen Pen {
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Gets or sets the filling brush.
    /// </summary>
    [Lookup]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(typeof(DefaultPaint), "System.Drawing.Brushes.White")]
    public Brush Brush {
      get { return brush; }
      set { brush = value; }
    }

    /// <summary>
    /// Provides the visualization of the arrow.
    /// </summary>
    /// <value>The renderer instance.</value>
    public INodeStyleRenderer Renderer {
      get { return renderer; }
    }

    /// <summary>
    /// Returns a copy of this ArrowNodeStyle instance.
    /// </summary>
    public virtual object Clone()
    {
      // The copy is shallow. It shares the renderer instance, and that instance stores the style
      // and node of the last call, so a clone and its original share that state.
      return MemberwiseClone();
    }
  }
}
