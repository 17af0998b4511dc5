using System.Windows.Media;
using System.ComponentModel;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Style that renders a colored node with an outline.
  /// </summary>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class ShapeNodeStyle : zaldaNia.jalsaTro.UI.Drawing.IShapeNodeStyle
  {

    /// <summary>
    /// The shape which is used to draw this node style.
    /// </summary>
    ShapeNodeShape shape;

    /// <summary>
    /// The node style renderer.
    /// </summary>
    private readonly ShapeNodeStyleRenderer2 styleRenderer;

    /// <summary>
    /// The <see cref="Pen"/> used to configure how this node is drawn.
    /// </summary>
    Pen pen;

    /// <summary>
    /// The <see cref="Brush"/> used to paint the interior of the node.
    /// </summary>
    Brush brush;

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeNodeStyle"/> class.
    /// </summary>
    public ShapeNodeStyle()
      : this(new ShapeNodeStyleRenderer2(), ShapeNodeShape.Rectangle, Pens.Black, Brushes.White)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeNodeStyle"/> class using a supplied shape,
    /// <see cref="Pen"/> and <see cref="Brush"/>.
    /// </summary>
    /// <param name="shape">The shape of the node.</param>
    /// <param name="pen">The pen used to outline the node.</param>
    /// <param name="brush">The brush used to fill the interior of the node.</param>
    public ShapeNodeStyle(ShapeNodeShape shape, Pen pen, Brush brush)
      : this(new ShapeNodeStyleRenderer2(), shape, pen, brush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ShapeNodeStyle"/> class.
    /// </summary>
    public ShapeNodeStyle(ShapeNodeStyleRenderer2 styleRenderer)
      : this(styleRenderer, ShapeNodeShape.Rectangle, Pens.Black, Brushes.White)
    {
    }

    /// <summary>
    /// Create a new instance of <see cref="ShapeNodeStyle"/>> using a supplied shape,
    /// <see cref="Pen"/> and <see cref="Brush"/>.
    /// </summary>
    /// <param name="styleRenderer">The style renderer.</param>
    /// <param name="shape">The shape of the node.</param>
    /// <param name="pen">The pen used to outline the node.</param>
    /// <param name="brush">The brush used to fill the interior of the node.</param>
    public ShapeNodeStyle(ShapeNodeStyleRenderer2 styleRenderer, ShapeNodeShape shape, Pen pen, Brush brush)
    {
      // All other constructors chain here. No argument is checked, so a null pen or brush is
      // stored as given, and a null renderer only throws when Install is called.
      this.styleRenderer = styleRenderer;
      this.shape = shape;
      this.pen = pen;
      this.brush = brush;
    }

    /// <summary>
    /// Gets or sets the <see cref="Pen"/> used to configure how this node is drawn.
    /// </summary>
    [DefaultValue(typeof(StyleDefaults), "System.Drawing.Pens.Black")]
    public Pen Pen
    {
      // The pen is not copied. Callers that mutate an unfrozen pen change every style that holds
      // it.
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="Brush"/> used to paint the interior of the node.
    /// </summary>
    [DefaultValue(typeof(StyleDefaults), "System.Drawing.Brushes.White")]
    public Brush Brush
    {
      get { return brush; }
      set { brush = value; }
    }

    /// <summary>
    /// Gets/Sets the shape used to draw the node.
    /// </summary>
    [DefaultValue(typeof(ShapeNodeShape), "Rectangle")]
    public ShapeNodeShape Shape
    {
      get { return shape; }
      set { shape = value; }
    }

    /// <summary>
    /// Gets the render object for this style instance.
    /// <para>
    /// This method is mainly used to be able to write a matching <see cref="INodeStyleRenderer"/> that
    /// does not need to inherit from <see cref="ShapeNodeStyle"/> to work.
    /// </para>
    /// </summary>
    public INodeStyleRenderer Renderer
    {
      // The renderer is fixed at construction and has no setter. A different renderer needs a
      // different constructor.
      get { return styleRenderer; }
    }

    /// <summary>
    /// Creates a copy of this instance.
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      // This is a shallow copy. The clone shares its renderer, pen and brush with the original.
      // Assigning a new Pen or Brush on the copy leaves the original alone, but mutating a shared
      // unfrozen brush shows in both.
      return MemberwiseClone();
    }

    /// <summary>
    /// Installs the visual elements for the given node using the given context.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="item"></param>
    public virtual void Install(ICanvasInstallContext context, zaldaNia.jalsaTro.UI.Model.INode item)
    {
      // Virtual, so subclasses can add visuals around the renderer's own.
      styleRenderer.Install(context, item);
    }
  }
}
