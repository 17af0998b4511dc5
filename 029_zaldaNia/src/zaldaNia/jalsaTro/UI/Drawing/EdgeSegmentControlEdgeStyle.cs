using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// An edge style whose segments are visualized by <see cref="EdgeSegmentControl"/> instances.
  /// </summary>
  [ObfuscationAttribute(StripAfterObfuscation=false, Exclude=true, ApplyToMembers=false)]
  public class EdgeSegmentControlEdgeStyle : ItemStyleBase<IEdge>, IEdgeSegmentControlStyle
  {
    /// <summary>
    /// Cached event args are reused for every change notification, so raising a notification
    /// allocates nothing.
    /// </summary>
    private static readonly PropertyChangedEventArgs STYLE_RESOURCE_KEY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("StyleResourceKey");
    private static readonly PropertyChangedEventArgs AUTO_FLIP_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("AutoFlip");
    private static readonly PropertyChangedEventArgs PATH_STYLE_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("PathStyle");
    private static readonly PropertyChangedEventArgs SEGMENT_WIDTH_PROPERTY_CHANGED_EVENT_ARGS = new PropertyChangedEventArgs("SegmentThickness");

    /// <summary>
    /// Created lazily by the Renderer property and kept for the lifetime of this style.
    /// </summary>
    private SegmentedEdgeVisualCreator renderer;

    [CanBeNull]
    private string styleResourceKey;
    private bool autoFlip;
    /// <summary>
    /// Never null: the PathStyle setter rejects null, so the default polyline style stands until it
    /// is replaced.
    /// </summary>
    [NotNull] private IEdgeStyle pathStyle = new PolylineEdgeStyle();
    private double segmentThickness = 1.0;

    /// <summary>
    /// Default constructor
    /// </summary>
    public EdgeSegmentControlEdgeStyle()
    {
    }

    /// <summary>
    /// Gets or sets the name of the resource containing the style to use for
    /// the <see cref="EdgeSegmentControl"/> controls.
    /// </summary>
    /// <remarks>
    /// The resource with this key will be applied to the <see cref="EdgeSegmentControl"/>
    /// </remarks>
    /// <value>The styles resource key.</value>
    [DefaultValue((string)null)]
    [CanBeNull]
    [ObfuscationAttribute(Exclude=true, StripAfterObfuscation=false)]
    public string StyleResourceKey
    {
      get { return styleResourceKey; }
      set
      {
        // Raises a change only when the key really differs, so setting the same key twice notifies
        // once.
        if (value != styleResourceKey)
        {
          styleResourceKey = value;
          OnPropertyChanged(STYLE_RESOURCE_KEY_CHANGED_EVENT_ARGS);
        }
      }
    }

    /// <summary>
    /// Gets or sets the edge style that is used for the edge path.
    /// </summary>
    /// <value>The path style.</value>
    /// <exception cref="ArgumentNullException">Thrown when trying to replace the path style with <see langword="null" />.</exception>
    [ObfuscationAttribute(StripAfterObfuscation=false, Exclude=true)]
    [NotNull]
    public IEdgeStyle PathStyle
    {
      get { return pathStyle; }
      set
      {
        // Null is rejected because the field is relied on as never null.
        if (value == null)
        {
          throw new ArgumentNullException();
        }
        // Unlike the other setters, this raises a change even when the same style is assigned
        // again.
        pathStyle = value;
        OnPropertyChanged(PATH_STYLE_PROPERTY_CHANGED_EVENT_ARGS);
      }
    }

    /// <summary>
    /// Gets or sets the thickness of the edge segments.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">Thrown when the value is negative.</exception>
    [DefaultValue(1.0)]
    [ObfuscationAttribute(StripAfterObfuscation=false, Exclude=true)]
    public double SegmentThickness
    {
      get { return segmentThickness; }
      set
      {
        // Zero is accepted and NaN passes this check, since NaN < 0 is false; only negative values
        // throw.
        if (value < 0.0)
        {
          throw new ArgumentOutOfRangeException("value", value, "May not be negative!");
        }
        segmentThickness = value;
        OnPropertyChanged(SEGMENT_WIDTH_PROPERTY_CHANGED_EVENT_ARGS);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to flip the segment bounds when it points "upwards" to avoid
    /// upside down labels.
    /// </summary>
    /// <value><see langword="true" /> to flip labels; otherwise, <see langword="false" />.</value>
    [DefaultValue(false)]
    [ObfuscationAttribute(StripAfterObfuscation=false, Exclude=true)]
    public bool AutoFlip
    {
      get { return autoFlip; }
      set
      {
        if (autoFlip != value)
        {
          autoFlip = value;
          OnPropertyChanged(AUTO_FLIP_PROPERTY_CHANGED_EVENT_ARGS);
        }
      }
    }


    /// <summary>
    /// Looks up the style resource specified under the name <see cref="StyleResourceKey">StyleResourceKey</see>.
    /// </summary>
    /// <remarks>
    /// The resource is first searched in the canvas of the context and then in the style resources.
    /// </remarks>
    /// <param name="ctx">The context.</param>
    /// <param name="edge">The edge. This argument is currently unused.</param>
    /// <returns>The style registered under <see cref="StyleResourceKey">StyleResourceKey</see> if it could be resolved or <see langword="null" />.</returns>
    [CanBeNull]
    protected virtual Style ResolveStyle([CanBeNull] IPaintContext ctx, [NotNull] IModelItem edge)
    {
      // With no key set, no lookup is done and the control keeps its default style.
      if (styleResourceKey != null)
      {
        Style style = null;
        if (ctx != null)
        {
          // Resources reachable from the canvas take priority; a resource under the key that is
          // not a Style counts as not found.
          style = ctx.Canvas.TryFindResource(styleResourceKey) as Style;
        }
        // Falls back to the style resources only when the canvas lookup gave nothing or there was
        // no context.
        return style ?? FindStyleResource(styleResourceKey);
      }
      return null;
    }

    /// <summary>
    /// Creates the renderer strategy.
    /// </summary>
    protected virtual SegmentedEdgeVisualCreator CreateRenderer()
    {
      return new SegmentedEdgeVisualCreator();
    }

    /// <summary>
    /// Called by the framework to retrieve the renderer for this style.
    /// </summary>
    /// <seealso cref="CreateRenderer"/>
    public SegmentedEdgeVisualCreator Renderer
    {
      // The renderer is created on first access and the same instance is returned afterwards.
      get { return renderer ?? (renderer = CreateRenderer()); }
    }

    /// <summary>
    /// Called by the framework to retrieve the renderer for this style.
    /// </summary>
    /// <seealso cref="CreateRenderer"/>
    IEdgeStyleRenderer IEdgeStyle.Renderer
    {
      get { return Renderer; }
    }

    /// <summary>
    /// Creates the <see cref="EdgeSegmentControl"/> for a segment of the edge.
    /// </summary>
    EdgeSegmentControl IEdgeSegmentControlStyle.CreateEdgeSegmentControl(IPaintContext ctx, IEdge edge)
    {
      var ctrl = new EdgeSegmentControl();

      var style = ResolveStyle(ctx, edge);
      // When no style resolves, the control's existing Style is left untouched rather than set to
      // null.
      if (style != null)
      {
        ctrl.Style = style;
      }
      return ctrl;
    }

    void ICanvasObjectInstaller<IEdge>.Install(ICanvasInstallContext context, IEdge item)
    {
      // Installation is handed entirely to the renderer.
      Renderer.Install(context, item);
    }
  }
}
