using zaldaNia.Canvas.Drawing;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Support;
using zaldaNia.Support.Windows;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;
using IPort = zaldaNia.jalsaTro.UI.Model.IPort;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A simple default implementation of an <see cref="IBrushPortStyle"/>.
  /// </summary>
  /// <remarks>
  /// The actual rendering is being delegated to a <see cref="IPortStyleRenderer"/>.
  /// </remarks>
  [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = true)]
  public class SimplePortStyle : IBrushPortStyle
  {
    /// <summary>
    /// The renderer that is used by this style.
    /// </summary>
    private readonly IPortStyleRenderer renderer;

    /// <summary>
    /// Creates a new instance of the <see cref="SimplePortStyle"/> initialized 
    /// with a <see cref="Brush"/> of type <see cref="Brushes.DarkGray"/>.
    /// </summary>
    public SimplePortStyle() : this((Brush) Brushes.DarkGray)
    {
    }

    /// <summary>
    /// Creates a new Instance of the <see cref="SimplePortStyle"/> initialized with the
    /// given <see cref="Brush"/>.
    /// </summary>
    /// <param name="brush">The brush to use for rendering the ports.</param>
    public SimplePortStyle(Brush brush) : this(brush, new SimplePortStyleRenderer())
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="SimplePortStyle"/> providing the
    /// brush and the renderer of this port style.
    /// </summary>
    public SimplePortStyle( Brush brush, IPortStyleRenderer renderer)
    {
      // Brush stays settable. The renderer reads it on every create and update, so a new brush
      // shows on the next update.
      Brush = brush;
      this.renderer = renderer;
    }

    /// <summary>
    /// Gets the renderer of this port style.
    /// </summary>
    public IPortStyleRenderer Renderer
    {
      get { return renderer; }
    }

    /// <summary>
    /// Gets or sets the <see cref="Brush"/> to use for rendering the port.
    /// </summary>
    public Brush Brush { get; set; }

    /// <summary>
    /// Installs the visual representation of the given port using the renderer.
    /// </summary>
    public virtual void Install(ICanvasInstallContext context, IPort item)
    {
      ((ICanvasObjectInstaller<IPort>)renderer).Install(context, item);
    }

    /// <inheritdoc/>
    public virtual object Clone()
    {
      // The copy is shallow: the clone shares the renderer and the brush instance with the
      // original.
      return MemberwiseClone();
    }
  }

  /// <summary>
  /// Default implementation of a port renderer.
  /// </summary>
  /// <remarks>
  /// The port is drawn as a small ellipse filled with the brush of the style.
  /// </remarks>
  public class SimplePortStyleRenderer : AbstractStyleRenderer<IPort, IPortStyle, IBrushPortStyle>, IPortStyleRenderer
  {
    /// <summary>
    /// paintSize is the dot's diameter and must stay 2 * visualRadius; the drawn ellipse uses the
    /// radius, the hit tests use paintSize.
    /// </summary>
    private const double paintSize = 4;
    private const double visualRadius = 2;
    
    /// <inheritdoc/>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      IPoint loc = item.Location;
      // The rectangle is centered on the port: a port at (10,10) gives (8,8,4,4).
      return GeometryUtilities.IsPointInEllipse(new RectD(loc.X - visualRadius, loc.Y - visualRadius, paintSize, paintSize), p, ctx.HitTestRadius);
    }

    /// <inheritdoc/>
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      IPoint loc = item.Location;
      // The box is inflated by the hit test radius instead of the dot, which gives the same
      // tolerance as IsHit.
      return new RectD(loc.X - visualRadius, loc.Y - visualRadius, paintSize, paintSize).Intersects(box.Inflate(ctx.HitTestRadius));
    }

    /// <inheritdoc/>
    public override RectD GetBounds(ICanvasContext ctx)
    {
      IPoint loc = item.Location;
      // One unit of margin on each side of the dot. A port at (10,10) gives (7,7,6,6) around the
      // drawn (8,8,4,4).
      return new RectD(loc.X - 3, loc.Y - 3, paintSize+2, paintSize+2);
    }

    /// <inheritdoc/>
    protected override ICanvasObjectDescriptor CreateStyleDescriptor()
    {
      return PortStyleDescriptor.Instance;
    }

    /// <inheritdoc/>
    /// <remarks>No configuration needed, actually.</remarks>
    protected override void Configure()
    {
    }

    /// <inheritdoc/>
    /// <remarks>Creates an ellipse of size 4x4 at the location of the port.</remarks>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      return DrawPort();
    }

    /// <inheritdoc/>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      // Only an Ellipse can be reused; fill and bounds are rewritten each time because the brush
      // and the port location may have changed.
      var p = oldVisual as System.Windows.Shapes.Ellipse;
      if (p == null)
      {
        return CreateVisual(ctx);
      }
      p.Fill = style.Brush;
      WindowsExtensions.SetBounds(p, new System.Windows.Rect(item.Location.X - visualRadius, item.Location.Y - visualRadius, 2 * visualRadius, 2 * visualRadius));
      return p;
    }

    private Visual DrawPort()
    {
      var p = new System.Windows.Shapes.Ellipse();
      p.Fill = style.Brush;
      p.Width = 2 * visualRadius;
      p.Height = 2 * visualRadius;
      WindowsExtensions.SetBounds(p, new System.Windows.Rect(item.Location.X - visualRadius, item.Location.Y - visualRadius, 2 * visualRadius, 2 * visualRadius));
      return p;
    }
  }
}
