/*
 * Renders one straight piece of an edge's path as a templated control and exposes its state as
 * read-only dependency properties that a template can bind to. The segmented edge visual creator
 * calls InitializeSegment once, when a control is first added, and RefreshSegment when an existing
 * control is reused. Each call passes a SegmentLocation carrying the segment count, the index, the
 * oriented bounds and the flip flag. Hover state is shared through the parent SegmentContainer:
 * when the pointer enters any segment, IsMouseOverEdge is pushed to every sibling so the whole
 * edge reacts together.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
  public class EdgeSegmentControl : SelectableItemControl<IEdge>
  {
    /// <summary>
    /// Each flag is registered read-only: only this class and subclasses can write it through the
    /// private key, while the public property is used for reading and binding.
    /// </summary>
    private static readonly DependencyPropertyKey IsFirstPropertyKey = DependencyProperty.RegisterReadOnly("IsFirst", typeof(bool), typeof(EdgeSegmentControl), new PropertyMetadata(false));
    
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsFirstProperty = IsFirstPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsFlippedPropertyKey = DependencyProperty.RegisterReadOnly("IsFlipped", typeof(bool), typeof(EdgeSegmentControl), new PropertyMetadata(false));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsFlippedProperty = IsFlippedPropertyKey.DependencyProperty;

    /// <summary>
    /// The callback forwards to the virtual OnMouseOverEdgeChanged hook, which WPF calls only when
    /// the stored value actually changes.
    /// </summary>
    private static readonly DependencyPropertyKey IsMouseOverEdgePropertyKey =DependencyProperty.RegisterReadOnly("IsMouseOverEdge", typeof (bool),
      typeof (EdgeSegmentControl), new PropertyMetadata(false, delegate(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
          ((EdgeSegmentControl)dependencyObject).OnMouseOverEdgeChanged();
        }));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsMouseOverEdgeProperty = IsMouseOverEdgePropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsUpsideDownPropertyKey = DependencyProperty.RegisterReadOnly("IsUpsideDown", typeof(bool), typeof(EdgeSegmentControl), new PropertyMetadata(false));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsUpsideDownProperty = IsUpsideDownPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey IsLastPropertyKey = DependencyProperty.RegisterReadOnly("IsLast", typeof(bool), typeof(EdgeSegmentControl), new PropertyMetadata(false));

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty IsLastProperty = IsLastPropertyKey.DependencyProperty;

    private static readonly DependencyPropertyKey SegmentIndexPropertyKey = DependencyProperty.RegisterReadOnly("SegmentIndex", typeof(int), typeof(EdgeSegmentControl), new PropertyMetadata(0));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public static readonly DependencyProperty SegmentIndexProperty = SegmentIndexPropertyKey.DependencyProperty;

    /// <summary>
    /// The defaults of 1 segment at index 0 describe a lone segment until SetSegmentInfos runs.
    /// </summary>
    private static readonly DependencyPropertyKey SegmentCountPropertyKey = DependencyProperty.RegisterReadOnly("SegmentCount", typeof(int), typeof(EdgeSegmentControl), new PropertyMetadata(1));
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]    
    public static readonly DependencyProperty SegmentCountProperty = SegmentCountPropertyKey.DependencyProperty;

    /// <summary>
    /// Derived types that do not override the key again inherit this metadata, so they use the
    /// style keyed by EdgeSegmentControl.
    /// </summary>
    static EdgeSegmentControl()
    {
      // create a default style for the Control
      DefaultStyleKeyProperty.OverrideMetadata(typeof(EdgeSegmentControl), new FrameworkPropertyMetadata(typeof(EdgeSegmentControl)));
    }

    #region Constructors

    public EdgeSegmentControl() {
    }

    #endregion

    #region Overrides
    /// <summary>
    /// Once placed in a SegmentContainer, the control takes over the current hover state, so a
    /// segment added while another segment of the same edge is hovered is highlighted at once. Any
    /// other parent leaves the flag unchanged.
    /// </summary>
    protected override void OnVisualParentChanged(DependencyObject oldParent) {
      base.OnVisualParentChanged(oldParent);
      
      var container = VisualParent as SegmentedEdgeVisualCreator.SegmentContainer;
      if (container != null) {
        IsMouseOverEdge = container.MouseOverSegment != null;
      }
    }

    /// <summary>
    /// The container's setter broadcasts IsMouseOverEdge = true to all siblings, including this
    /// control.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e) {
      base.OnMouseEnter(e);
      var container = VisualParent as SegmentedEdgeVisualCreator.SegmentContainer;
      if (container != null) {
        container.MouseOverSegment = this;
      }
    }

    /// <summary>
    /// Clearing the hovered segment resets every sibling to false; a later enter on another segment
    /// sets them back to true.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e) {
      var container = VisualParent as SegmentedEdgeVisualCreator.SegmentContainer;
      if (container != null) {
        container.MouseOverSegment = null;
      }
      base.OnMouseLeave(e);
    }
    #endregion

    #region Internal helper methods
    /// <summary>
    /// The cast requires an IEdgeSegmentStyle; any other style throws InvalidCastException.
    /// </summary>
    internal void InitializeSegment(IPaintContext ctx, IEdge item, IStyle<IEdge> style, SegmentLocation data)
    {
      ConfigureSegment(ctx, item, (IEdgeSegmentStyle)style, data);
    }
    internal void RefreshSegment(IPaintContext ctx, IEdge item, IStyle<IEdge> style, SegmentLocation data)
    {

      UpdateSegment(ctx, item, (IEdgeSegmentStyle)style, data);
    }

    /// <summary>
    /// Used when the path is unchanged: only the item state and hover are refreshed, while size,
    /// index, content and flip flags keep their last values.
    /// </summary>
    internal void RefreshSegmentWithHover(IPaintContext ctx, IEdge item, IStyle<IEdge> style, bool mouseOverEdge) {
      UpdateItemState(ctx, item, style);
      SetMouseOverEdge(mouseOverEdge);
    }

    /// <summary>
    /// Gives the container access to the flag, because the property setter is protected.
    /// </summary>
    internal void SetMouseOverEdge(bool mouseOverEdge) {
      IsMouseOverEdge = mouseOverEdge;
    }
    #endregion

    #region Properties

    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsFirst {
      get {
        return (bool)GetValue(IsFirstProperty);
      }
      protected set {
        SetValue(IsFirstPropertyKey, value);
      }
    }

    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsFlipped {
      get {
        return (bool)GetValue(IsFlippedProperty);
      }
      protected set {
        SetValue(IsFlippedPropertyKey, value);
      }
    }

    protected virtual void OnMouseOverEdgeChanged() {
    }

    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsMouseOverEdge {
      get {
        return (bool)GetValue(IsMouseOverEdgeProperty);
      }
      protected set {
        SetValue(IsMouseOverEdgePropertyKey, value);
      }
    }

    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsUpsideDown {
      get {
        return (bool)GetValue(IsUpsideDownProperty);
      }
      protected set {
        SetValue(IsUpsideDownPropertyKey, value);
      }
    }

    [DefaultValue(false)]
    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public bool IsLast {
      get {
        return (bool)GetValue(IsLastProperty);
      }
      protected set {
        SetValue(IsLastPropertyKey, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public int SegmentIndex {
      get {
        return (int)GetValue(SegmentIndexProperty);
      }
      protected set {
        SetValue(SegmentIndexPropertyKey, value);
      }
    }

    [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
    public int SegmentCount {
      get {
        return (int)GetValue(SegmentCountProperty);
      }
      protected set {
        SetValue(SegmentCountPropertyKey, value);
      }
    }
    #endregion
    /// <summary>
    /// Called to initialize this instance when it is added as a new segment.
    /// </summary>
    /// <remarks>
    /// You typically override this
    /// method in order to initialize  <see cref="EdgeSegmentControl"/> instances
    /// with properties that don't change for the whole time the instances are part of the visual tree.
    /// </remarks>
    /// <param name="ctx">The paint context.</param>
    /// <param name="edge">The edge.</param>
    /// <param name="style">The style.</param>
    /// <param name="data">
    /// Contains properties for <code>EdgeSegmentControl</code> that might change
    /// for different segments.
    /// </param>  
    protected virtual void ConfigureSegment([CanBeNull] IPaintContext ctx, [NotNull] IEdge edge, [NotNull] IEdgeSegmentStyle style, SegmentLocation data) {
      // Canvas and Item must be set before UpdateItemState and ApplyContent, since ApplyContent
      // reads Canvas. Without a paint context, Canvas stays null and the content lookup falls back
      // to an empty lookup.
      Canvas = ctx == null ? null : ctx.Canvas;
      Item = edge;

      UpdateItemState(ctx, edge, style);
      SetSegmentInfos(data.SegmentCount, data.Index);
      ApplySegmentSize(data.Bounds);
      ApplyContent(style, edge);
      IsFlipped = data.Flipped;
      // The control is upside down when its up vector points toward positive y. For example, a
      // segment drawn right to left with delta (-10, 0) gets UpY = 1.
      IsUpsideDown = data.Bounds.UpY > 0;
    }

    private void SetSegmentInfos(int segmentCount, int segmentIndex)
    {
      SegmentCount = segmentCount;
      SegmentIndex = segmentIndex;
      IsFirst = segmentIndex == 0;
      // With count 3, index 0 is first only and index 2 is last only. With count 1, index 0 is
      // both first and last. Because the check uses >=, any index past the end also counts as
      // last.
      IsLast = segmentIndex >= segmentCount - 1;
    }

    /// <summary>
    /// Called to update this instance with changed parameters.
    /// </summary>
    /// <remarks>
    /// This method is called instead of <see cref="ConfigureSegment"/> for segments that already exist
    /// when the rendering attempts to reinitialize the instance, e.g. on invalidation of the canvas.
    /// </remarks>
    /// <param name="ctx">The paint context.</param>
    /// <param name="edge">The edge.</param>
    /// <param name="style">The style.</param>
    /// <param name="data">
    /// Contains properties for <code>EdgeSegmentControl</code> that might change
    /// for different segments.
    /// </param>
    protected virtual void UpdateSegment([CanBeNull] IPaintContext ctx, [NotNull] IEdge edge, [NotNull] IEdgeSegmentStyle style, SegmentLocation data)
    {
      // Unlike ConfigureSegment, this does not reassign Canvas or Item, so the canvas from the
      // first configuration stays in use.
      UpdateItemState(ctx, edge, style);
      SetSegmentInfos(data.SegmentCount, data.Index);
      ApplySegmentSize(data.Bounds);
      ApplyContent(style, edge);
      IsFlipped = data.Flipped;
      IsUpsideDown = data.Bounds.UpY > 0;
    }
    
    /// <summary>
    /// Sets the content to the user tag that the style provides for the edge.
    /// </summary>
    protected virtual void ApplyContent([NotNull]IEdgeSegmentStyle style, [NotNull] IEdge edge)
    {
      Content = style.UserTagProvider.GetUserTag(edge, Canvas ?? Lookups.Empty);
    }

    /// <summary>
    /// Called to update the render size before the segment gets rendered.
    /// </summary>
    protected virtual void ApplySegmentSize([NotNull] IOrientedAnchor segmentBounds)
    {
      // Negative bounds are clamped to 0 because a FrameworkElement rejects a negative Width or
      // Height.
      Width = System.Math.Max(0, segmentBounds.Width);
      Height = System.Math.Max(0, segmentBounds.Height);
    }
  }
}
