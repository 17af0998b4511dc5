using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Media;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using System.Windows;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// Helps in the creation of a simple shiny plate like node.
  /// </summary>
  [Obfuscation(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=true)]
  public class ShinyPlateNodeStyle
    : IRoundRectNodeStyle
  {
    /// <summary>
    /// Fill brush. It stays null when the color passed to the constructor is Transparent.
    /// </summary>
    private Brush brush;
    private Pen pen;
    private double radius = 5;
    private InsetsD insets;
    /// <summary>
    /// Set once in the constructors and shared by clones, since MemberwiseClone copies only the
    /// reference.
    /// </summary>
    private readonly BevelNodeStyleRenderer2 renderer;
    bool isFilled;

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/> that uses a new
    /// <see cref="BevelNodeStyleRenderer2"/> and a black fill.
    /// </summary>
    public ShinyPlateNodeStyle()
      : this(new BevelNodeStyleRenderer2 (), Colors.Black, 5, new InsetsD(5,5,5,5))
    {
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/>.
    /// </summary>
    /// <param name="renderer">
    /// The rendering strategy used for the drawing of this style.
    /// </param>
    public ShinyPlateNodeStyle(BevelNodeStyleRenderer2 renderer)
      : this(renderer, Brushes.Black, 5, new InsetsD(5,5,5,5))
    {
      // This sets again the renderer already assigned by the chained constructor.
      this.renderer = renderer;
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/> that uses a new
    /// <see cref="BevelNodeStyleRenderer2"/>.
    /// </summary>
    /// <param name="color">The color of the style.</param>
    public ShinyPlateNodeStyle(Color color)
      : this(new BevelNodeStyleRenderer2 (), color, 5, new InsetsD(5,5,5,5))
    {
    }
   
    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/>.
    /// </summary>
    /// <param name="brush">The brush used for the filling of the element.</param>
    public ShinyPlateNodeStyle(Brush brush)
      : this(new BevelNodeStyleRenderer2 (), brush, 5, new InsetsD(5,5,5,5))
    {
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/>.
    /// </summary>
    /// <param name="brush">The brush used for the filling of the element.</param>
    /// <param name="pen">The pen used to draw the outline of the element.</param>
    public ShinyPlateNodeStyle(Brush brush, Pen pen)
      : this(new BevelNodeStyleRenderer2 (), Colors.Transparent, 5, new InsetsD(5,5,5,5))
    {
        // Transparent is passed on so the chained constructor creates no brush. The given brush
        // and pen are then assigned here.
        Pen = pen;
        Brush = brush;
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/>.
    /// </summary>
    /// <param name="renderer">The Renderer used for drawing and hit testing.</param>
    /// <param name="color">
    /// The color used for filling the shapes of this style.
    /// </param>
    /// <param name="radius">The radius of the shapes of this style.</param>
    /// <param name="insets">The insets used for computing the contents region.</param>
    public ShinyPlateNodeStyle(BevelNodeStyleRenderer2 renderer, Color color, double radius, InsetsD insets)
    {
      // A null renderer is refused here because Install and Renderer use it without a check.
      if (renderer == null)
      {
        throw new ArgumentNullException("renderer", "renderer cannot be null!");
      }

      IsFilled = true;
      this.radius = radius;
      this.insets = insets;
      this.renderer = renderer;
      // For Transparent no brush is created, so Brush is left null rather than a transparent
      // brush.
      if (color != Colors.Transparent)
      {
          brush = new SolidColorBrush(color);
      }
    }

    /// <summary>
    /// Instantiates a new instance of <see cref="ShinyPlateNodeStyle"/>.
    /// </summary>
    /// <param name="renderer">The Renderer used for drawing and hit testing.</param>
    /// <param name="brush">The brush used for the filling of the element.</param>
    /// <param name="radius">The radius of the shapes of this style.</param>
    /// <param name="insets">The insets used for computing the contents region.</param>
    public ShinyPlateNodeStyle(BevelNodeStyleRenderer2 renderer, Brush brush, double radius, InsetsD insets)
    {
      if (renderer == null)
      {
        throw new ArgumentNullException("renderer", "renderer cannot be null!");
      }

      IsFilled = true;
      this.radius = radius;
      this.insets = insets;
      this.renderer = renderer;
      // Any brush is stored as given, including null, and no color check is made here.
      this.brush = brush;
    }

    /// <summary>
    /// Gets or sets the <see cref="Brush"/> for filling the shapes
    /// of this style.
    /// </summary>
    public Brush Brush
    {
      get { return brush; }
      set { brush = value; }
    }

    /// <summary>
    /// Gets or sets the pen used to draw the shapes of this style.
    /// </summary>
    [DefaultValue(null)]
    public Pen Pen
    {
      get { return pen; }
      set { pen = value; }
    }

    /// <summary>
    /// Gets or sets the radius for all shapes of the style.
    /// </summary>
    /// <remarks>By default 5.</remarks>
    [DefaultValue(5.0)]
    public double Radius
    {
      get { return radius; }
      set { radius = value; }
    }

    /// <summary>
    /// Gets or sets whether the shapes of this style are filled.
    /// </summary>
    [DefaultValue(true)]
    public bool IsFilled
    {
      get { return isFilled; }
      set { isFilled = value; }
    }

    /// <summary>
    /// Gets or sets the <see cref="InsetsD"/> used for computing the contents region.
    /// </summary>
    [DefaultValue(typeof(InsetsD), "5,5,5,5")]
    public InsetsD Insets
    {
      get { return insets; }
      set { insets = value; }
    }

    /// <summary>
    /// Gets the renderer of this style.
    /// </summary>
    public IRoundRectStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Installation is handed to the renderer, which uses this style's properties for the item.
    /// </summary>
    public virtual void Install(ICanvasInstallContext context, INode item)
    {
      renderer.Install(context, item);
    }

    /// <summary>
    /// Returns a clone of this style.
    /// </summary>
    public object Clone()
    {
      // This is a shallow copy. The clone shares the renderer, brush and pen objects with the
      // original, so changing a shared Brush object affects both.
      return MemberwiseClone();
    }
  }
}
