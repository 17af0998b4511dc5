using System.ComponentModel;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Style that renders an edge with a <see cref="Pen"/>.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class PolylineEdgeStyle : EdgeStyleBase, IPolylineEdgeStyle
  {
    /// <summary>
    /// Starts at 0, which draws the plain polyline.
    /// </summary>
    private double smoothing;

    /// <summary>
    /// Initializes a new instance of the <see cref="PolylineEdgeStyle"/> class using a black <see cref="Pen"/>.
    /// </summary>
    public PolylineEdgeStyle()
      : this(new BendPathEdgeRenderer(), Pens.Black)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PolylineEdgeStyle"/> class giving the <see cref="Pen"/>
    /// directly.
    /// </summary>
    /// <param name="pen">The pen to draw the edge with.</param>
    public PolylineEdgeStyle(Pen pen)
      : this (new BendPathEdgeRenderer(), pen)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PolylineEdgeStyle"/> class.
    /// using a black <see cref="Pen"/>
    /// </summary>
    public PolylineEdgeStyle(BendPathEdgeRenderer styleRenderer)
      :this(styleRenderer,Pens.Black)
    {
    }

    /// <summary>
    /// The <see cref="Pen"/> used to configure how this edge is drawn.
    /// </summary>
    private Pen pen = Pens.Black;

    /// <summary>
    /// Initializes a new instance of the <see cref="PolylineEdgeStyle"/> class.
    /// </summary>
    /// <param name="styleRenderer"></param>
    /// <param name="pen">The <see cref="Pen"/> to use to configure how this edge is drawn.</param>
    public PolylineEdgeStyle(BendPathEdgeRenderer styleRenderer, Pen pen)
      : base(styleRenderer)
    {
      // Replaces the Pens.Black from the field initializer, including with null if null is passed.
      this.pen = pen;
    }

    /// <summary>
    /// Gets or sets the <see cref="Pen"/> used to configure how this edge is drawn.
    /// </summary>
    [DefaultValue(typeof(StyleDefaults), "System.Drawing.Pens.Black")]
    public Pen Pen
    {
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Gets or sets the smoothing factor between 0 and 1 where 0 renders the polyline,
    /// and 1 renders the smoothed form of the polyline, with the value defining the interpolation between the two.
    /// </summary>
    [DefaultValue(0d)]
    public double Smoothing
    {
      get { return smoothing; }
      // Not clamped. Values outside 0 to 1 are stored as given.
      set { smoothing = value; }
    }

    /// <summary>
    /// Returns a copy of this instance.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // The cast requires EdgeStyleBase.Clone to return an instance of the runtime type. Otherwise
      // it throws InvalidCastException.
      return (PolylineEdgeStyle) base.Clone();
    }

    /// <summary>
    /// Installs the visual elements for the given edge using the given context.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    public override void Install(ICanvasInstallContext context, zaldaNia.jalsaTro.UI.Model.IEdge item)
    {
      ((BendPathEdgeRenderer) Renderer).Install(context, item);
    }
  }
}
