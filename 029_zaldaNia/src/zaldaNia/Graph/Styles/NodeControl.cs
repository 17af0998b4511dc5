using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Graph.Styles
{
  /// <summary>
  /// Subclass of <see cref="T:System.Windows.Controls.ContentControl">ContentControl</see> for rendering <see cref="T:zaldaNia.Graph.INode">INode</see>
  /// instances.
  /// </summary>
  [Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
  public class NodeControl : ControlOfItem<INode>
  {
    /// <summary>
    /// Holds the last content that was assigned, so that an unchanged Tag does not reset Content
    /// and rebuild the content template.
    /// </summary>
    private object lastContent;

    /// <summary>
    /// Gets the <see cref="T:System.Windows.RoutedUICommand">RoutedUICommand</see> instance used to
    /// notify the graph that the size of the node should be updated.
    /// </summary>
    [NotNull]
    public static readonly RoutedUICommand UpdateNodeSize;

    /// <summary>
    /// The backing storage for the <see cref="P:zaldaNia.Graph.Styles.NodeControl.AutoUpdateNodeSize">AutoUpdateNodeSize</see> property.
    /// </summary>
    [NotNull]
    public static readonly DependencyProperty AutoUpdateNodeSizeProperty;

    static NodeControl()
    {
      UpdateNodeSize = new RoutedUICommand("Update Node Size", "UpdateNodeSize", typeof (NodeControl));
      // Registered in the static constructor rather than in a field initializer, so it runs in a
      // defined order before the default style key override.
      AutoUpdateNodeSizeProperty = DependencyProperty.Register("AutoUpdateNodeSize", typeof (bool), typeof (NodeControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure));
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof (NodeControl), new FrameworkPropertyMetadata(typeof (NodeControl)));
    }

    /// <summary>
    /// Creates a new instance of NodeControl.
    /// </summary>
    public NodeControl()
    {
    }

    /// <summary>
    /// Gets or sets whether the size of the node is updated automatically when the desired size of the content changes.
    /// </summary>
    public bool AutoUpdateNodeSize
    {
      get
      {
        return (bool) GetValue(AutoUpdateNodeSizeProperty);
      }
      set
      {
        SetValue(AutoUpdateNodeSizeProperty, value);
      }
    }

    /// <summary>
    /// Returns the preferred size of this visual's content.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      if (AutoUpdateNodeSize)
        return base.MeasureOverride(new Size(MaxWidth, MaxHeight));
      return base.MeasureOverride(constraint);
    }

    /// <summary>
    /// Called when the desired size of a child visual changes.
    /// </summary>
    /// <remarks>
    /// If <see cref="P:zaldaNia.Graph.Styles.NodeControl.AutoUpdateNodeSize">AutoUpdateNodeSize</see> is set, this implementation
    /// executes <see cref="F:zaldaNia.Graph.Styles.NodeControl.UpdateNodeSize">UpdateNodeSize</see> with the new desired size.
    /// </remarks>
    /// <param name="child">The child element with the new desired size.</param>
    protected override void OnChildDesiredSizeChanged(UIElement child)
    {
      base.OnChildDesiredSizeChanged(child);
      if (!AutoUpdateNodeSize)
        return;
      if (!IsMeasureValid)
      {
        double width = Width;
        double height = Height;
        // An explicit size would fix DesiredSize, so Width and Height are cleared for one measure
        // at the maximum size and then restored.
        Width = Height = double.NaN;
        Measure(new Size(MaxWidth, MaxHeight));
        Width = width;
        Height = height;
      }
      Size desiredSize = DesiredSize;
      UpdateNodeSize.Execute(desiredSize, this);
    }

    /// <summary>
    /// Initializes this instance for the given node, context and style.
    /// </summary>
    public virtual void InitializeFrom([CanBeNull] IRenderContext context, [NotNull] INode node, [NotNull] NodeControlNodeStyle style)
    {
      Canvas = context != null ? context.Canvas : null;
      Item = node;
      ApplyStyleContext(context, node, style);
      SetArrangeRect(node);
      UpdateContent(style, node);
    }

    /// <summary>
    /// Updates this instance for the given node, context and style.
    /// </summary>
    public virtual void UpdateFor([CanBeNull] IRenderContext context, [NotNull] INode node, [NotNull] NodeControlNodeStyle style)
    {
      ApplyStyleContext(context, node, style);
      SetArrangeRect(node);
      UpdateContent(style, node);
    }

    /// <summary>
    /// Sets the content of this control to the <see cref="P:zaldaNia.Graph.INode.Tag">Tag</see> of the node, if it has changed.
    /// </summary>
    protected virtual void UpdateContent([NotNull] NodeControlNodeStyle style, [NotNull] INode node)
    {
      object tag = node.Tag;
      // Reference comparison: a mutated Tag that is the same object is not reassigned.
      if (lastContent != tag)
      {
        lastContent = tag;
        Content = tag;
      }
    }

    /// <summary>
    /// Sets the size and arrange bounds of this control based on the layout of the given node.
    /// </summary>
    protected virtual void SetArrangeRect([NotNull] INode node)
    {
      // Width and Height are only written when they differ, so an unchanged layout does not
      // invalidate measure on every update.
      RectD bounds = RectangleExtensions.ToRectD(node.Layout);
      double width = Math.Max(0.0, bounds.Width);
      double height = Math.Max(0.0, bounds.Height);
      if (width >= 0.0 || height >= 0.0)
      {
        if (Width != width)
          Width = width;
        if (Height != height)
          Height = height;
        // The arrange bounds carry the node position and the clamped size, in the same
        // coordinates as the node layout.
        ElementData.SetArrangeBounds(this, new Rect(bounds.X, bounds.Y, width, height));
      }
    }
  }
}
