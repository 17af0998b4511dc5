using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Renderer that provides visuals, bounds, hit tests and lookups for labels that use a
  /// <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
  /// </summary>
  /// <remarks>
  /// This renderer will create a <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see> instance for displaying the label.
  /// </remarks>
  /// <seealso cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</seealso>
  /// <seealso cref="T:zaldaNia.Graph.Styles.ILabelStyle">ILabelStyle</seealso>
  public class LabelControlLabelStyleRenderer : ILabelStyleRenderer, IVisualCreator, IBoundsProvider, IHitTestable, IMarqueeTestable, IVisibilityTestable, ILookup
  {
    /// <summary>
    /// These fields hold per-call state. One renderer instance is reused by every Get... call,
    /// which reconfigures it, so a returned tester is valid only until the next Get... call on the
    /// same renderer.
    /// </summary>
    private YOrientedRectangle layout;
    private LabelControlLabelStyle currentStyle;
    private ILabel currentLabel;

    /// <summary>
    /// Gets the layout of the current label.
    /// </summary>
    [NotNull]
    protected YOrientedRectangle Layout
    {
      get
      {
        return this.layout;
      }
      private set
      {
        this.layout = value;
      }
    }

    /// <summary>
    /// Gets or sets the style that is currently rendered.
    /// </summary>
    [NotNull]
    protected LabelControlLabelStyle Style
    {
      get
      {
        return this.currentStyle;
      }
      set
      {
        this.currentStyle = value;
      }
    }

    /// <summary>
    /// Gets or sets the label that is currently rendered.
    /// </summary>
    [NotNull]
    protected ILabel Label
    {
      get
      {
        return this.currentLabel;
      }
      set
      {
        this.currentLabel = value;
      }
    }

    /// <summary>
    /// Returns this instance configured for the given label, if the style is a <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IVisualCreator GetVisualCreator(ILabel label, ILabelStyle style)
    {
      // The renderer configures itself and returns itself only for its own style type; any other
      // style gets the shared default implementation.
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        UpdateLayout();
        return this;
      }
      return IVisualCreatorDefaults.Instance;
    }

    /// <summary>
    /// Returns this instance configured for the given label, if the style is a <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IBoundsProvider GetBoundsProvider(ILabel label, ILabelStyle style)
    {
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        UpdateLayout();
        return this;
      }
      return IBoundsProviderDefaults.Instance;
    }

    /// <summary>
    /// Returns this instance configured for the given label, if the style is a <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IHitTestable GetHitTestable(ILabel label, ILabelStyle style)
    {
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        UpdateLayout();
        return this;
      }
      return IHitTestableDefaults.Instance;
    }

    /// <summary>
    /// Returns this instance configured for the given label, if the style is a <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IMarqueeTestable GetMarqueeTestable(ILabel label, ILabelStyle style)
    {
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        UpdateLayout();
        return this;
      }
      return IMarqueeTestableDefaults.Instance;
    }

    /// <summary>
    /// Returns this instance configured for the given label, if the style is a <see cref="T:zaldaNia.Graph.Styles.LabelControlLabelStyle">LabelControlLabelStyle</see>.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual IVisibilityTestable GetVisibilityTestable(ILabel label, ILabelStyle style)
    {
      // Visibility and context lookups do not refresh Layout here. IsVisible reads the label
      // layout directly, and Lookup refreshes Layout itself when it returns this.
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        return this;
      }
      return IVisibilityTestableDefaults.Instance;
    }

    /// <summary>
    /// Returns this instance to provide custom lookups.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public virtual ILookup GetContext(ILabel label, ILabelStyle style)
    {
      LabelControlLabelStyle labelStyle = style as LabelControlLabelStyle;
      if (labelStyle != null)
      {
        Style = labelStyle;
        Label = label;
        return this;
      }
      return ILookupDefaults.Instance;
    }

    /// <summary>
    /// Looks up the given type in the style's context lookup, falling back to this instance if it implements the type.
    /// </summary>
    public virtual object Lookup(Type type)
    {
      // Entries in the style's context lookup take priority over the interfaces implemented by
      // this renderer.
      object tryGetLookupValue = TryGetLookupValue(currentStyle, currentLabel, type);
      if (tryGetLookupValue != null)
        return tryGetLookupValue;
      if (type.IsInstanceOfType(this))
      {
        // Layout is refreshed because GetContext does not set it, and the returned tester depends
        // on it.
        UpdateLayout();
        return this;
      }
      return null;
    }

    /// <summary>
    /// Returns <see langword="true"/> if the visual for the current label
    /// covers the given <see cref="T:zaldaNia.Geometry.PointD">PointD</see>.
    /// </summary>
    /// <param name="context">The context in which the hit test takes place.</param>
    /// <param name="p">The point to check against.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="p"/> lies within the label's layout and, if an
    /// <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.OutlineShape">OutlineShape</see> is set, on that shape;
    /// <see langword="false"/> otherwise.
    /// </returns>
    public virtual bool IsHit(HitTestContext context, PointD p)
    {
      YOrientedRectangle orientedRectangle = Layout;
      Shape shape = GetHitTestShape(currentStyle);
      if (shape == null)
        return OrientedRectangleExtensions.Contains(orientedRectangle, p, context.HitTestRadius);
      // The outline shape can only narrow the hit area: a point outside the layout rectangle never
      // hits, whatever the shape is.
      if (!OrientedRectangleExtensions.Contains(orientedRectangle, p, context.HitTestRadius))
        return false;
      // The path is built in label-local coordinates with its origin at 0,0 and the size of the
      // layout, so the test point must be moved into that frame.
      GeneralPath path = VisualHelper.CreatePath(shape, new MutableRectangle(0.0, 0.0, orientedRectangle.Width, orientedRectangle.Height));
      double x = orientedRectangle.AnchorX;
      double y = orientedRectangle.AnchorY;
      double width = orientedRectangle.Width;
      double height = orientedRectangle.Height;
      if (width < 0.0 || height < 0.0)
        return false;
      PointD pointD = p - new PointD(x, y);
      // A cheap reject before rotating the point: every point of the label lies within width +
      // height of the anchor. For example, with width 40, height 10 and radius 2, any point more
      // than 52 away on either axis misses.
      double range = width + height + context.HitTestRadius;
      if (pointD.X < -range)
        return false;
      if (pointD.X > range)
        return false;
      if (pointD.Y < -range)
        return false;
      if (pointD.Y > range)
        return false;
      double upX = orientedRectangle.UpX;
      double upY = orientedRectangle.UpY;
      // This projects the offset onto the label's axes. x1 runs along the reading direction (-upY,
      // upX) and y1 runs down from the top edge, against the up vector. For example, with up (0, -1)
      // and height 10, the offset (5, -3) maps to (5, 7). A flipped label is drawn turned by a half
      // turn, so both axes are mirrored back.
      double x1 = pointD.X * -upY + pointD.Y * upX;
      double y1 = height - (pointD.X * upX + pointD.Y * upY);
      if (ShouldLabelFlip(currentStyle) && upY > 0.0)
      {
        x1 = width - x1;
        y1 = height - y1;
      }
      PointD point = new PointD(x1, y1);
      if (path.AreaContains(point, context.HitTestRadius))
        return true;
      // After the area test fails, the point can still count as a hit if it lies within the hit
      // radius of the outline stroke.
      return path.PathContains(point, context.HitTestRadius);
    }

    /// <summary>
    /// Checks whether the given rectangle at least partially contains the current label.
    /// </summary>
    /// <param name="context">The context in which the selection test takes place.</param>
    /// <param name="rectangle">The rectangle instance to check.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="rectangle"/> intersects the label's layout,
    /// <see langword="false"/> otherwise.
    /// </returns>
    public virtual bool IsInBox(HitTestContext context, RectD rectangle)
    {
      return rectangle.Intersects(Layout, context.HitTestRadius);
    }

    /// <summary>
    /// Gets the bounds of the current label.
    /// </summary>
    /// <param name="context">The context in which the bounds calculation takes place.</param>
    /// <returns>
    /// The bounds of the label's layout.
    /// </returns>
    public virtual RectD GetBounds(GeometryContext context)
    {
      return OrientedRectangleExtensions.GetBounds(Layout);
    }

    /// <summary>
    /// Checks whether the given rectangle at least partially contains the current label.
    /// </summary>
    /// <param name="context">The context in which the visibility check takes place.</param>
    /// <param name="rectangle">The rectangle to check against.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="rectangle"/> intersects the label's layout,
    /// <see langword="false"/> otherwise.
    /// </returns>
    public virtual bool IsVisible(GeometryContext context, RectD rectangle)
    {
      // This uses a fixed margin of 2 instead of a context radius, so labels just outside the
      // viewport still count as visible and are not culled too early.
      return rectangle.Intersects(LabelExtensions.GetLayout(currentLabel), 2.0);
    }

    /// <summary>
    /// Gets the preferred size of the given label.
    /// </summary>
    public virtual SizeD GetPreferredSize([NotNull] ILabel label, [NotNull] ILabelStyle style)
    {
      return GetPreferredSize(null, label, style);
    }

    /// <summary>
    /// Gets the preferred size of the given label.
    /// </summary>
    public virtual SizeD GetPreferredSize([CanBeNull] IRenderContext context, [NotNull] ILabel label, [NotNull] ILabelStyle style)
    {
      Label = label;
      // The cast throws if the style is not a LabelControlLabelStyle; unlike the Get... methods,
      // there is no fallback to a default.
      Style = (LabelControlLabelStyle) style;
      UpdateLayout();
      return GetPreferredSize(context);
    }

    /// <summary>
    /// Do the actual layout assignment.
    /// </summary>
    protected virtual void Arrange([NotNull] IRenderContext context, [NotNull] FrameworkElement visual)
    {
      VisualHelper.Arrange(context, visual, Layout, ShouldLabelFlip(currentStyle));
    }

    /// <summary>
    /// Update the layout from the item.
    /// </summary>
    protected virtual void UpdateLayout()
    {
      Layout = LabelExtensions.GetLayout(currentLabel);
    }

    /// <summary>
    /// Creates the visual required to display the current label.
    /// </summary>
    /// <remarks>
    /// This method returns <see langword="null"/> if the label layout has a negative width or height,
    /// otherwise a new <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see> instance
    /// will be created and returned.
    /// </remarks>
    /// <param name="context">The context in which the visual creation takes place.</param>
    public virtual Visual CreateVisual(IRenderContext context)
    {
      YOrientedRectangle labelLayout = LabelExtensions.GetLayout(currentLabel);
      // A negative width or height means there is no visual; zero size still gets a control.
      if (labelLayout.Width >= 0.0 && labelLayout.Height >= 0.0)
      {
        LabelControl visual = currentStyle.CreateControl(context, currentLabel);
        visual.InitializeFrom(context, currentLabel, currentStyle);
        Arrange(context, visual);
        // The resolved resource style is stored on the visual so that UpdateVisual can tell
        // whether a reused control still matches the current resource.
        ElementData.Set<Style>(visual, currentStyle.GetStyleFromResources(context, currentLabel));
        return visual;
      }
      return null;
    }

    /// <summary>
    /// Update the visual created by this instance.
    /// </summary>
    /// <remarks>
    /// The old visual is reused if it is a <see cref="T:zaldaNia.Graph.Styles.LabelControl">LabelControl</see>
    /// whose resource style is still current, otherwise a new visual is created.
    /// </remarks>
    /// <param name="context"/>
    /// <param name="old"/>
    public virtual Visual UpdateVisual(IRenderContext context, Visual old)
    {
      YOrientedRectangle labelLayout = LabelExtensions.GetLayout(currentLabel);
      if (labelLayout.Width >= 0.0 && labelLayout.Height >= 0.0)
      {
        LabelControl visual = old as LabelControl;
        if (visual != null)
        {
          Style style = ElementData.Get<Style>(visual);
          Style styleFromResources = currentStyle.GetStyleFromResources(context, currentLabel);
          // When the resource style has changed, the old control is replaced rather than restyled;
          // a matching style keeps the control and its state.
          if (Equals(style, styleFromResources))
          {
            visual.UpdateFor(context, currentLabel, currentStyle);
            Arrange(context, visual);
            return visual;
          }
        }
        return CreateVisual(context);
      }
      return null;
    }

    /// <summary>
    /// Hook for implementors, looks up the type in the context lookup of the style.
    /// </summary>
    [CanBeNull]
    protected virtual object TryGetLookupValue([NotNull] LabelControlLabelStyle style, [NotNull] ILabel label, [NotNull] Type type)
    {
      return style.ContextLookup.Lookup(label, type);
    }

    /// <summary>
    /// Gets the <see cref="T:System.Windows.Shapes.Shape">Shape</see> that is to be used when hit testing.
    /// </summary>
    /// <param name="style">The style from which to retrieve it.</param>
    /// <returns>
    /// the value of <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.OutlineShape">OutlineShape</see>.
    /// </returns>
    [CanBeNull]
    protected virtual Shape GetHitTestShape([NotNull] LabelControlLabelStyle style)
    {
      return style.OutlineShape;
    }

    /// <summary>
    /// Gets the preferred size by measuring a control created by the style.
    /// </summary>
    protected virtual SizeD GetPreferredSize([CanBeNull] IRenderContext context)
    {
      if (context == null)
      {
        // Measuring requires a context, so a context with no canvas is used. The control's Canvas
        // therefore stays null, and no label text is written back during measurement.
        context = new RenderContext(null);
      }
      LabelControl control = currentStyle.CreateControl(context, currentLabel);
      // With no resource key and no resolved style, the default control style is applied
      // explicitly so that the measured size reflects the real template.
      if (control.Style == null && this.Style.StyleResourceKey == null)
      {
        control.Style = this.Style.GetDefaultControlStyle(context, control);
      }
      // The control's own Width and Height are saved and restored around InitializeFrom, which
      // sets them from the current label layout. Otherwise the measurement would just echo the
      // existing label size instead of the content size.
      double width = control.Width;
      double height = control.Height;
      control.InitializeFrom(context, currentLabel, currentStyle);
      control.Width = width;
      control.Height = height;
      // Measuring with infinite space gives the natural content size, unconstrained by the current
      // label.
      Size preferredSize = CanvasControl.GetPreferredSize(context, control, new Size(double.PositiveInfinity, double.PositiveInfinity));
      // The measured control is discarded, so whatever the measurement attached to it is cleaned
      // up.
      MeasurementHelper.Cleanup(context, control);
      return (SizeD) preferredSize;
    }

    /// <summary>
    /// Helper method, returns <see cref="P:zaldaNia.Graph.Styles.LabelControlLabelStyle.AutoFlip">AutoFlip</see> of the style.
    /// </summary>
    protected virtual bool ShouldLabelFlip([NotNull] LabelControlLabelStyle style)
    {
      return style.AutoFlip;
    }
  }

  /// <summary>
  /// A convenience base class for label styles that create their own visuals.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class implements the delegation problem of being a style,
  /// a creator and a testable at the same time.
  /// </para>
  /// <para>
  /// Override <see cref="M:zaldaNia.Graph.Styles.AbstractLabelStyle`1.CreateVisual(zaldaNia.Graph.Styles.IRenderContext,zaldaNia.Graph.ILabel)">CreateVisual</see>
  /// and the other protected methods to customize the visualization.
  /// </para>
  /// </remarks>
  public abstract class AbstractLabelStyle<TVisual> : ILabelStyle, ICloneable where TVisual : Visual
  {
    /// <summary>
    /// Creates a visual instance for the given label.
    /// </summary>
    /// <param name="context">The context in which the visual is to be created.</param>
    /// <param name="label">The label for which the visual is to be created.</param>
    /// <returns>
    /// the visual for <paramref name="label"/>, or <see langword="null"/> to indicate that
    /// no visual is to be created for this label.
    /// </returns>
    [CanBeNull]
    protected abstract TVisual CreateVisual([NotNull] IRenderContext context, [NotNull] ILabel label);

    /// <summary>
    /// Gets the preferred size for a label.
    /// </summary>
    /// <param name="label">The label whose size is queried.</param>
    /// <returns>The preferred size of the label.</returns>
    protected abstract SizeD GetPreferredSize([NotNull] ILabel label);

    /// <summary>
    /// One renderer per style instance, sharing mutable state across calls. Because Clone copies
    /// members, a clone shares this renderer with the original.
    /// </summary>
    private readonly StyleRenderer renderer = new StyleRenderer();

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    protected AbstractLabelStyle()
    {
    }

    /// <summary>
    /// Gets the renderer for this <see cref="T:zaldaNia.Graph.Styles.ILabelStyle">ILabelStyle</see>.
    /// </summary>
    public ILabelStyleRenderer Renderer
    {
      get
      {
        return renderer;
      }
    }

    /// <summary>
    /// Arranges the visual according to the given layout.
    /// </summary>
    /// <param name="context"/>
    /// <param name="visual"/>
    /// <param name="layout"/>
    /// <param name="shouldFlip"/>
    protected virtual void Arrange([NotNull] IRenderContext context, [NotNull] UIElement visual, [NotNull] YOrientedRectangle layout, bool shouldFlip)
    {
      VisualHelper.Arrange(context, visual, layout, shouldFlip);
    }

    /// <summary>
    /// Updates the visual for the given label; this implementation creates a new visual.
    /// </summary>
    [CanBeNull]
    protected virtual TVisual UpdateVisual([NotNull] IRenderContext context, [NotNull] TVisual oldVisual, [NotNull] ILabel label)
    {
      return this.CreateVisual(context, label);
    }

    /// <summary>
    /// Computes the bounds of the visual representation of the given label.
    /// </summary>
    /// <param name="context">The context in which the visual is asked for its bounds.</param>
    /// <param name="label">The label to calculate the bounds.</param>
    /// <returns>The bounds for <paramref name="label"/>.</returns>
    protected virtual RectD GetBounds([NotNull] GeometryContext context, [NotNull] ILabel label)
    {
      return OrientedRectangleExtensions.GetBounds(LabelExtensions.GetLayout(label));
    }

    /// <summary>
    /// Hook for implementors, to modify visibility test behaviour.
    /// </summary>
    protected virtual bool IsVisible([NotNull] GeometryContext context, RectD rectangle, [NotNull] ILabel label)
    {
      // The visibility test uses the axis-aligned bounds, so a rotated label may count as visible
      // slightly beyond its actual outline.
      return this.GetBounds(context, label).Intersects(rectangle);
    }

    /// <summary>
    /// Checks whether the given point hits the given label.
    /// </summary>
    /// <param name="context">The context in which the hit test takes place.</param>
    /// <param name="p">The point to check against.</param>
    /// <param name="label">The label to check.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="p"/> lies within <paramref name="label"/>'s layout,
    /// <see langword="false"/> otherwise.
    /// </returns>
    protected virtual bool IsHit([NotNull] HitTestContext context, PointD p, [NotNull] ILabel label)
    {
      var l = LabelExtensions.GetLayout(label);
      return OrientedRectangleExtensions.Hits(l, p, context.HitTestRadius);
    }

    /// <summary>
    /// Checks whether the given rectangle at least partially contains the given label.
    /// </summary>
    /// <param name="context">The context in which the selection test takes place.</param>
    /// <param name="rectangle">The rectangle instance to check.</param>
    /// <param name="label">The label instance to check against.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="rectangle"/> intersects the layout of <paramref name="label"/>,
    /// <see langword="false"/> otherwise.
    /// </returns>
    protected virtual bool IsInBox([NotNull] HitTestContext context, RectD rectangle, [NotNull] ILabel label)
    {
      return rectangle.Intersects(LabelExtensions.GetLayout(label), context.HitTestRadius);
    }

    /// <summary>
    /// Checks whether the given path at least partially contains the given label.
    /// </summary>
    /// <param name="context">The context in which the hit test takes place.</param>
    /// <param name="path">The path instance to check.</param>
    /// <param name="label">The label instance to check against.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="path"/> intersects the layout of <paramref name="label"/>,
    /// <see langword="false"/> otherwise.
    /// </returns>
    protected virtual bool IsInPath([NotNull] HitTestContext context, [NotNull] GeneralPath path, [NotNull] ILabel label)
    {
      return path.Intersects(LabelExtensions.GetLayout(label), context.HitTestRadius);
    }

    /// <summary>
    /// Queries the given type within the context of the given label.
    /// </summary>
    /// <param name="label">The label in which the query takes place.</param>
    /// <param name="type">The type to query.</param>
    /// <returns>
    /// an instance of the required type or <see langword="null"/>.
    /// </returns>
    [CanBeNull]
    protected virtual object Lookup([NotNull] ILabel label, [NotNull] Type type)
    {
      if (type.IsInstanceOfType(renderer))
      {
        return renderer;
      }
      return null;
    }

    /// <inheritdoc/>
    public virtual object Clone()
    {
      // This is a shallow copy: reference members, including the renderer, are shared with the
      // original.
      return MemberwiseClone();
    }

    /// <summary>
    /// This adapter keeps the last label and style it was given and forwards every test to the
    /// style's protected virtuals. It is valid only until the next Get... call.
    /// </summary>
    private sealed class StyleRenderer : ILabelStyleRenderer, IVisualCreator, IBoundsProvider, IVisibilityTestable,
      IHitTestable, IMarqueeTestable, ILassoTestable, ILookup
    {
      private ILabel _label;
      private AbstractLabelStyle<TVisual> _parent;

      public IVisualCreator GetVisualCreator(ILabel label, ILabelStyle style)
      {
        this._label = label;
        // The cast throws InvalidCastException if the style passed in is not an AbstractLabelStyle
        // of the same TVisual.
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public IBoundsProvider GetBoundsProvider(ILabel label, ILabelStyle style)
      {
        this._label = label;
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public IVisibilityTestable GetVisibilityTestable(ILabel label, ILabelStyle style)
      {
        this._label = label;
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public IHitTestable GetHitTestable(ILabel label, ILabelStyle style)
      {
        this._label = label;
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public IMarqueeTestable GetMarqueeTestable(ILabel label, ILabelStyle style)
      {
        this._label = label;
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public ILookup GetContext(ILabel label, ILabelStyle style)
      {
        this._label = label;
        this._parent = (AbstractLabelStyle<TVisual>) style;
        return this;
      }

      public SizeD GetPreferredSize(ILabel label, ILabelStyle style)
      {
        return ((AbstractLabelStyle<TVisual>) style).GetPreferredSize(label);
      }

      Visual IVisualCreator.CreateVisual(IRenderContext context)
      {
        return this._parent.CreateVisual(context, this._label);
      }

      Visual IVisualCreator.UpdateVisual(IRenderContext context, Visual oldVisual)
      {
        // A visual of a different type cannot be updated in place, so a fresh one is created.
        if (oldVisual is TVisual visual)
          return this._parent.UpdateVisual(context, visual, this._label);
        return this._parent.CreateVisual(context, this._label);
      }

      RectD IBoundsProvider.GetBounds(GeometryContext context)
      {
        return this._parent.GetBounds(context, this._label);
      }

      bool IVisibilityTestable.IsVisible(GeometryContext context, RectD rectangle)
      {
        return this._parent.IsVisible(context, rectangle, this._label);
      }

      bool IHitTestable.IsHit(HitTestContext context, PointD p)
      {
        return this._parent.IsHit(context, p, this._label);
      }

      bool IMarqueeTestable.IsInBox(HitTestContext context, RectD rectangle)
      {
        return this._parent.IsInBox(context, rectangle, this._label);
      }

      bool ILassoTestable.IsInPath(HitTestContext context, GeneralPath path)
      {
        return this._parent.IsInPath(context, path, this._label);
      }

      object ILookup.Lookup(Type type)
      {
        object result = this._parent.Lookup(this._label, type);
        // Lasso testing is offered even when the style's Lookup returns nothing for it. The other
        // tester interfaces are reached through the Get... methods.
        if (result == null && type == typeof (ILassoTestable))
          return this;
        return result;
      }
    }
  }
}
