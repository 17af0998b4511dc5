using System.Reflection;
using System.Windows;
using System.Windows.Shapes;
using System.ComponentModel;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing {
  /// <summary>
  /// Provides a WPF style renderer that uses a <see cref="PortControl"/> for rendering ports.
  /// </summary>
  [Obfuscation(StripAfterObfuscation = false, ApplyToMembers = false, Exclude = true)]
  public class PortControlPortStyle : ItemStyleBase<IPort>, IPortControlStyle {
    // the renderer of this style
    private PortStyleRenderer Renderer_;

    // shape used to determine hit test and bounds of the visual
    private Shape outlineShape_;
    // ResourceKey for the Style used by the PortControl
    private string styleResourceKey_;

    // render size used when creating this rect
    private SizeD renderSize_;

    /// <summary>
    ///  Gets or sets the ResourceKey for the Style used by the PortControl.
    /// </summary>
    /// <value>The ResourceKey of the Style used by the PortControl.</value>
    [DefaultValue(null)]
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    [CanBeNull]
    public string StyleResourceKey
    {
      get { return styleResourceKey_; }
      set {
        // Assigning the same key again raises no change notification.
        if (value != styleResourceKey_) {
          styleResourceKey_ = value;
          OnPropertyChanged(StyleResourceKeyPropertyArgs);
        }
      }
    }

    /// <summary>
    /// Event args are shared static instances, so a property change allocates nothing.
    /// </summary>
    private static readonly PropertyChangedEventArgs StyleResourceKeyPropertyArgs =
      new PropertyChangedEventArgs("StyleResourceKey");


    /// <summary>
    /// Gets or sets the bounding size of the rectangle used for hit testing and rendering the port.
    /// </summary>
    /// <remarks>
    /// Hit testing uses the intersection
    /// between the rect of this size and the <see cref="OutlineShape"/>.
    /// </remarks>
    /// <value>The render size of the port in local coordinates.</value>
    [Obfuscation(Exclude=true, StripAfterObfuscation=false)]
    public SizeD RenderSize
    {
      get { return renderSize_; }
      set
      {
        // Unchanged sizes raise no notification, so renderers are not told to rebuild when nothing
        // changed.
        if (renderSize_ != value) {
          renderSize_ = value;
          OnPropertyChanged(RenderSizePropertyArgs);
        }
      }
    }

    /// <summary>
    /// Gets or sets the shape used for hit testing the port.
    /// </summary>
    /// <value>The shape used for hit testing of the port.</value>
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    [DefaultValue(null)]
    [CanBeNull]
    public Shape OutlineShape
    {
      get { return outlineShape_; }
      set
      {
        // Shapes are compared by reference, so a new shape with equal geometry still counts as a
        // change.
        if (value != outlineShape_) {
          outlineShape_ = value;
          OnPropertyChanged(OutlineShapePropertyArgs);
        }
      }
    }

    // propertychanged args
    private static readonly PropertyChangedEventArgs OutlineShapePropertyArgs =
      new PropertyChangedEventArgs("OutlineShape");
    private static readonly PropertyChangedEventArgs RenderSizePropertyArgs =
      new PropertyChangedEventArgs("RenderSize");

    /// <summary>
    /// Creates a new instance of the <see cref="PortControlPortStyle"/> class.
    /// </summary>
    public PortControlPortStyle() {
      // Ports default to a 5 by 5 box, centred on the port location by the renderer.
      renderSize_ = new SizeD(5, 5);
    }

    /// <summary>
    /// Lookup a <see cref="Style"/> instance that should be used to style the
    /// <see cref="PortControl"/>.
    /// </summary>
    /// <remarks>
    /// This implementation returns the style that is specified with
    /// the <see cref="StyleResourceKey"/> property.
    /// </remarks>
    /// <param name="ctx">The current paint context</param>
    /// <param name="port">The port to apply the style to.</param>
    [CanBeNull]
    protected virtual Style ResolveStyle([CanBeNull] IPaintContext ctx, [NotNull] IModelItem port) {
      // Without a key no style is applied and the control keeps its default template style.
      if (styleResourceKey_ != null) {
        Style style = null;
        if (ctx != null) {
          // first try a resource defined in the canvas
          style = ctx.Canvas.TryFindResource(styleResourceKey_) as Style;
        }
        // When the canvas has no matching resource, or there is no context, the global lookup is
        // used.
        return style ?? FindStyleResource(styleResourceKey_);
      }
      return null;
    }

    /// <summary>
    /// Creates a new <see cref="PortStyleRenderer"/> instance.
    /// </summary>
    [NotNull]
    protected virtual PortStyleRenderer CreateRenderer() {
      return new PortStyleRenderer();
    }

    /// <inheritdoc />
    [NotNull]
    public PortStyleRenderer Renderer {
      // The renderer is created lazily, once per style instance, and then shared by every port
      // that uses this style.
      get { return @Renderer_ ?? (@Renderer_ = CreateRenderer()); }
    }

    /// <inheritdoc />
    public virtual SizeD GetPreferredSize([NotNull] IPort port, [CanBeNull] IPaintContext context) {
      // The shared renderer is reconfigured for this port first, so it must not be used for two
      // ports at the same time.
      return Renderer.GetPreferredSize(port, this, context);
    }

    IPortRenderer IPortStyle.Renderer {
      get { return Renderer; }
    }

    /// <summary>
    /// Creates a default <see cref="PortControl"/> styled with the resolved <see cref="Style"/>.
    /// </summary>
    /// <param name="ctx">The context in which the element is rendered.</param>
    /// <param name="port">The <see cref="IPort"/> to apply the style to.</param>
    /// <returns>An instance of <see cref="PortControl"/>.</returns>
    PortControl IPortControlStyle.CreatePortControl(IPaintContext ctx, IPort port) {
      PortControl control = new PortControl();
      Style wpfStyle = ResolveStyle(ctx, port);
      if (wpfStyle != null)
        control.Style = wpfStyle;
      return control;
    }

    /// <summary>
    /// Installs the port by delegating to the renderer.
    /// </summary>
    void ICanvasObjectInstaller<IPort>.Install(ICanvasInstallContext context, IPort item) {
      Renderer.Install(context, item);
    }
  }
}
