using System.Windows;
using System.Windows.Media;
using zaldaNia.Geometry;
using WindowsUI = System.Windows;
using Reflection = System.Reflection;
namespace zaldaNia.Controls
{
  /// <summary>
  /// Installs a canvas object with rectangular bounds that displays its visual using a certain <see cref="System.Windows.DataTemplate"/>.
  /// </summary>
  /// <include file='resources/IndicationDocumentationInclude.xml' path='//class[@name="RectangleIndicatorInstaller"]/*' />
  [Reflection.Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
  public class RectangleIndicatorInstaller : IIndicatorInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
  {
    private bool useViewCoordinates;

    /// <summary>
    /// Gets or Sets a value indicating whether this installer works in view coordinates.
    /// </summary>
    [Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [System.ComponentModel.DefaultValue(false)]
    public bool UseViewCoordinates
    {
      get => useViewCoordinates;
      set => useViewCoordinates = value;
    }

    private readonly IRectangle fixedBounds;
    private static DataTemplate defaultTemplate;
    private readonly ResourceKey themeTemplateKey;
    private DataTemplate resourceTemplate;
    private bool isThemeTemplateSet;
    private DataTemplate dptTemplate;
    private bool isTemplateSetExternally;

    /// <summary>
    /// Creates a default installer that installs a rectangular indicator.
    /// </summary>
    public RectangleIndicatorInstaller()
    {
      // The default template is loaded once and shared by all instances through the static field.
      if (defaultTemplate == null)
      {
        defaultTemplate = DefaultResources.GetDictionary()["RectangleSelectionIndicatorInstaller.Template"] as WindowsUI.DataTemplate;
      }
      resourceTemplate = defaultTemplate;
    }

    /// <summary>
    /// Creates an installer that installs a rectangular indicator.
    /// </summary>
    /// <param name="fixedBounds">The bounds to use for the installed indicator.</param>
    /// <param name="resourceKey">The resource key used to search for a custom template. If the theme template cannot
    /// be found, the default template will be used.</param>
    public RectangleIndicatorInstaller([JetBrains.Annotations.CanBeNull] IRectangle fixedBounds, [JetBrains.Annotations.CanBeNull] ResourceKey resourceKey = null) : this()
    {
      // Both values may be null: without bounds the user item is asked, and without a key the
      // default template stays in use.
      this.fixedBounds = fixedBounds;
      themeTemplateKey = resourceKey;
    }
    /// <summary>
    /// The template which defines the graphical representation of the installed indicator.
    /// </summary>
    [Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [JetBrains.Annotations.CanBeNull]
    public DataTemplate Template
    {
      get => dptTemplate;
      set
      {
        // An assigned template replaces the one used for new indicators and blocks the later theme
        // lookup, even when null is assigned.
        resourceTemplate = dptTemplate = value;
        isTemplateSetExternally = true;
      }
    }

    /// <inheritdoc/>
    public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object userItem)
    {
      // The theme lookup runs once, on the first add, and only if no template was assigned through
      // Template; a missing or non-template resource falls back to the shared default.
      if (!isTemplateSetExternally && !isThemeTemplateSet && themeTemplateKey != null)
      {
        resourceTemplate = context.CanvasControl.LookupResource(themeTemplateKey) as DataTemplate ?? defaultTemplate;
        isThemeTemplateSet = true;
      }
      IRectangle b = GetBounds(userItem);
      // Items without bounds get no canvas object and null is returned.
      return b != null ? group.AddChild(b, new BoundsProvider(resourceTemplate, UseViewCoordinates)) : null;
    }
    private IRectangle GetBounds(object userItem)
    {
      // Fixed bounds take precedence; GetBoundsProvider is asked only when none were given.
      return fixedBounds ?? GetBoundsProvider(userItem);
    }
    /// <summary>
    /// Method to provide bounds from user object.
    /// </summary>
    [JetBrains.Annotations.CanBeNull]
    protected virtual IRectangle GetBoundsProvider([JetBrains.Annotations.CanBeNull] object userObject)
    {
      return fixedBounds;
    }

    /// <summary>
    /// The resource key for the selection template.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    [Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey SelectionTemplateKey = new ComponentResourceKey(typeof(RectangleIndicatorInstaller), "SelectionTemplateKey");

    /// <summary>
    /// The resource key for the focus template.
    /// </summary>
    [JetBrains.Annotations.NotNull]
    [Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey FocusTemplateKey = new ComponentResourceKey(typeof(RectangleIndicatorInstaller), "FocusTemplateKey");

    /// <summary>
    /// The resource key for the highlight template.
    /// </summary>
    [Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    [JetBrains.Annotations.NotNull]
    public static readonly ResourceKey HighlightTemplateKey = new ComponentResourceKey(typeof(RectangleIndicatorInstaller), "HighlightTemplateKey");

    private class BoundsProvider : ICanvasObjectDescriptor, IVisualCreator, IBoundsProvider, IVisibilityTestable
    {
      private readonly DataTemplate template;
      private RectD currentBounds;
      private bool useViewCoordinates;

      public BoundsProvider(DataTemplate template, bool useViewCoordinates)
      {
        this.template = template;
        this.useViewCoordinates = useViewCoordinates;
      }

      public IVisualCreator GetVisualCreator(object forItem)
      {
        // The same descriptor serves every call and only remembers the last rectangle passed in,
        // so each getter stores the bounds before returning this instance for the canvas object.
        currentBounds = ((IRectangle) forItem).ToRectD();
        return this;
      }

      public IBoundsProvider GetBoundsProvider(object forItem)
      {
        currentBounds = ((IRectangle) forItem).ToRectD();
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(object forItem)
      {
        currentBounds = ((IRectangle) forItem).ToRectD();
        return this;
      }

      public IHitTestable GetHitTestable(object forItem)
      {
        // Indicators are never hit, so clicks reach the items underneath.
        return HitTestables.Never;
      }

      public bool IsDirty(ICanvasContext context, ICanvasObject canvasObject)
      {
        // Always dirty, so UpdateVisual runs on each render and the indicator follows the
        // rectangle and the zoom.
        return true;
      }

      // Indicator visual that is created the first time
      public Visual CreateVisual(IRenderContext context)
      {
        var container = new VisualGroup();
        // The template element is created at the origin; its placement and scaling are set in
        // UpdateVisual.
        FrameworkElement visual = CanvasControl.CreateTemplateElement(template, new PointD(0, 0));
        container.Children.Add(visual);
        return UpdateVisual(context, container);
      }

      // Update an existing indicator visual container
      public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        // Only a group holding exactly one child was built by CreateVisual; anything else gets a
        // new visual.
        if (oldVisual is VisualGroup container && container.Children.Count == 1)
        {
          // update a placed template
          if (container.Children[0] is FrameworkElement child)
          {
            ViewportLimiter.ViewportLimiterMethod scaleMethod = useViewCoordinates
              ? ViewportLimiter.ViewportLimiterMethod.ViewCoordinates
              : ViewportLimiter.ViewportLimiterMethod.WorldCoordinates;
            ViewportLimiter.UpdateVisual(context, child, container, currentBounds, scaleMethod);
          }
          // arrange
          if (!container.IsMeasureValid)
          {
            // The group is arranged at the origin with the current size, and only when its measure
            // is invalid.
            container.Arrange(new Rect(new Point(0, 0), (Size) currentBounds.Size));
          }
          return container;
        }

        //create a new visual if oldVisual is not valid
        return CreateVisual(context);
      }

      public RectD GetBounds(ICanvasContext context)
      {
        if (useViewCoordinates)
        {
          // In view mode the four corners go to view space, are padded by 10 pixels there and
          // mapped back, so the margin stays on screen while the returned rectangle is in world
          // coordinates.
          RectD b = RectD.Empty
                    + context.CanvasControl.ToViewCoordinates(currentBounds.TopLeft)
                    + context.CanvasControl.ToViewCoordinates(currentBounds.TopRight)
                    + context.CanvasControl.ToViewCoordinates(currentBounds.BottomLeft)
                    + context.CanvasControl.ToViewCoordinates(currentBounds.BottomRight);
          b = b.GetEnlarged(10);
          return RectD.Empty
                 + context.CanvasControl.ToWorldCoordinates(b.TopLeft)
                 + context.CanvasControl.ToWorldCoordinates(b.TopRight)
                 + context.CanvasControl.ToWorldCoordinates(b.BottomLeft)
                 + context.CanvasControl.ToWorldCoordinates(b.BottomRight);
        }
        // In world mode the 10-unit margin is divided by zoom so it stays about 10 screen pixels;
        // at zoom 2 the world margin is 5, at zoom 0.5 it is 20.
        return currentBounds.GetEnlarged(10 / context.Zoom);
      }

      public bool IsVisible(ICanvasContext context, RectD rectangle)
      {
        return GetBounds(context).Intersects(rectangle);
      }
    }
  }
}
