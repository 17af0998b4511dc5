using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using zaldaNia.Canvas;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.Support.Windows;
using zaldaNia.jalsaTro.UI.Drawing.Common;
using zaldaNia.jalsaTro.UI.Input;
using zaldaNia.jalsaTro.UI.LabelModels;
using zaldaNia.jalsaTro.UI.Model;
using Rectangle = zaldaNia.Canvas.Geometry.Rectangle;

namespace zaldaNia.jalsaTro.UI.Drawing
{
  /// <summary>
  /// A renderer that decorates the renderer of a wrapped node style
  /// with an expand/collapse button.
  /// </summary>
  /// <remarks>
  /// The state of the button reflects the expanded state of the node
  /// in the <see cref="IFoldingView"/> of the displayed graph.
  /// </remarks>
  [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
  public class CollapsibleNodeStyleDecoratorRenderer : AbstractNodeStyleRenderer<INodeStyleWithButton>
  {
    /// <summary>
    /// Helper label whose layout is computed by the button location parameter; it stands in for the
    /// button so the label model can place it relative to the node.
    /// </summary>
    private readonly TextLabel labelWrapper;

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public CollapsibleNodeStyleDecoratorRenderer()
    {
      // The label is never painted, only used for its layout, so an empty style is attached.
      ILabelStyle labelStyleRenderer = VoidLabelStyle.Instance;
      LabelCollection labels = new LabelCollection();
      // Dummy owner node whose layout is overwritten with the real node layout before each
      // placement; the label model reads the owner's layout.
      DefaultNode layoutProvider = new DefaultNode(labels, new Rectangle(), EmptyList<IPort>.Instance);
      labelWrapper = new TextLabel(InteriorLabelModel.Center, string.Empty);
      labelWrapper.Owner = layoutProvider;
      // The label must be in the owner's label collection and have the owner set before its layout
      // is queried.
      labels.Add(labelWrapper);
      labelWrapper.Style = labelStyleRenderer;
    }

    /// <summary>
    /// The resource key of the style that is applied to the button if the
    /// style provides none.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true)]
    public static readonly ResourceKey CollapseButtonStyleKey = new ComponentResourceKey(typeof (CollapsibleNodeStyleDecoratorRenderer), "CollapseButtonStyleKey");

    #region user interface

    /// <summary>
    /// Creates the visual that represents the wrapped style as well as the expand/collapse
    /// button. The button is placed using the button location parameter and the
    /// layout of the node.
    /// </summary>
    /// <param name="ctx">The context.</param>
    /// <returns>
    /// The visual that represents the decorated style.
    /// </returns>
    /// <seealso cref="GraphCommands.ToggleGroupStateCommand"/>
    public override Visual CreateVisual(IPaintContext ctx)
    {
      // The button is created first so its desired size is known before the label layout is
      // computed.
      ToggleButton toggleButton = CreateButton(ctx);

      INodeStyle wrappedStyle = GetWrappedStyle();
      // A null wrapped style or creator leaves the first child null; the button is still shown.
      IVisualCreator creator = wrappedStyle == null
        ? null
        : wrappedStyle.Renderer.GetVisualCreator(item, wrappedStyle);
      Visual visual = creator == null
        ? null 
        : creator.CreateVisual(ctx);

      // The parameter must be set before the layout is read, because the shared label wrapper is
      // reused for every node this renderer paints.
      labelWrapper.LabelModelParameter = GetButtonLocationParameter();

      // Measuring with infinite space yields the button's natural size, which becomes the label's
      // preferred size.
      toggleButton.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
      labelWrapper.PreferredSize = (SizeD) new zaldaNia.Canvas.Geometry.Size(toggleButton.DesiredSize.Width, toggleButton.DesiredSize.Height);
      // The measured size is stored on the button so that UpdateVisual can restore the label size
      // without measuring again.
      WindowsExtensions.SetData<SizeD>(toggleButton, labelWrapper.PreferredSize);
      ((Rectangle) ((DefaultNode) labelWrapper.Owner).Layout).Set(Layout);

      // The label layout depends on the parameter, the preferred size and the owner layout, so all
      // three must be set before this read.
      IOrientedAnchor r = labelWrapper.Layout;
      ShapeRenderUtil.ApplyBoundsTransform(toggleButton, r, true);
      // Child order matters: UpdateVisual expects the wrapped visual at index 0 and the button at
      // index 1.
      return new CanvasLayer {Children = {visual, toggleButton}};
    }

    /// <summary>
    /// Creates the visual for the button.
    /// </summary>
    /// <param name="ctx">The current rendering context.</param>
    /// <returns>A toggle button.</returns>
    protected virtual ToggleButton CreateButton(IPaintContext ctx)
    {
      ToggleButton toggleButton = new ToggleButton();
      // Without a canvas the command routes from the focused element instead of the canvas.
      if (ctx != null && ctx.Canvas != null)
      {
        toggleButton.CommandTarget = ctx.Canvas;
      }
      // The command handler receives the node as parameter to know which group to toggle.
      toggleButton.CommandParameter = item;
      toggleButton.Command = GraphCommands.ToggleGroupStateCommand;
      // Style lookup order: the style's own button style, then the canvas resource, then a plain
      // "+" caption.
      Style style = GetButtonStyle();
      if (style != null)
      {
        toggleButton.Style = style;
      }
      else if (ctx != null && ctx.Canvas != null)
      {
        style = ctx.Canvas.GetResource(CollapseButtonStyleKey) as Style;
        if (style != null)
        {
          toggleButton.Style = style;
        }
        else
        {
          toggleButton.Content = "+";
        }
      }
      else
      {
        toggleButton.Content = "+";
      }

      // Defaults to expanded, so the button is unchecked when no folding view knows the node.
      bool expanded = true;
      // When ctx is null the lookup receives null as well.
      CanvasControl c = ctx != null ? ctx.Canvas : Lookups.Get<CanvasControl>(ctx);
      if (c != null)
      {
        IGraph graph = c.Lookup(typeof(IGraph)) as IGraph;
        if (graph != null)
        {
          IFoldingView foldingView = LookupExtensions.Get<IFoldingView>(graph);
          // Nodes outside the folding view's graph keep the expanded default.
          if (foldingView != null && foldingView.Graph.Contains(item))
          {
            // make the button just reflect the current state
            expanded = foldingView.IsExpanded(item);
          }
        }
      }
      // Checked means collapsed.
      toggleButton.IsChecked = !expanded;

      return toggleButton;
    }

    /// <summary>
    /// Gets the label model parameter that is used to position the button on the node.
    /// </summary>
    /// <remarks>
    /// Overrides of this method may return a different value for every item,
    /// e.g., depending on the item's data and configuration.
    /// </remarks>
    protected virtual ILabelModelParameter GetButtonLocationParameter()
    {
      return style.ButtonLocationParameter;
    }

    /// <summary>
    /// Gets the style that is applied to the button.
    /// </summary>
    /// <remarks>
    /// Overrides of this method may return a different value for every item,
    /// e.g., depending on the item's data and configuration.
    /// </remarks>
    protected virtual Style GetButtonStyle()
    {
      return style.ButtonStyle;
    }

    #endregion

    #region Exposed implementation

    /// <summary>
    /// Adds the required services to the decorated renderer's lookup result.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Insets are combined from the insets of this style and those provided
    /// by the wrapped style.
    /// </para>
    /// <para>
    /// The selection paintable is created by <see cref="CreateSelectionPaintable"/>.
    /// </para>
    /// </remarks>
    /// <param name="type">The requested type.</param>
    /// <returns>An instance that is compatible with the requested type.</returns>
    public override object Lookup(Type type)
    {
      if (type == typeof(IInsetsProvider<INode>))
      {
        INodeStyle wrappedStyle = GetWrappedStyle();
        // GetWrappedStyle must not return null here; unlike CreateVisual this path has no null
        // check.
        IInsetsProvider<INode> decoratedProvider = wrappedStyle.Renderer.GetContext(item, wrappedStyle).Lookup(type) as IInsetsProvider<INode>;

        // The wrapped provider may be null; CombinedInsetsProvider then uses only the decorator's
        // insets.
        return new CombinedInsetsProvider(style, decoratedProvider);
      }
      if (type == typeof(CanvasItemModel))
      {
        // Falls through to the base lookup if the override returns null.
        CanvasItemModel selectionPaintable = CreateSelectionPaintable();
        if (selectionPaintable != null)
        {
          return selectionPaintable;
        }
      }

      return base.Lookup(type);
    }

    /// <summary>
    /// Updates the visual from the decorated renderer.
    /// </summary>
    /// <remarks>
    /// During the update the state and the location of the button are updated, too.
    /// </remarks>
    /// <returns>
    /// <code>oldVisual</code> if <code>oldVisual</code> is a
    /// <see cref="CanvasLayer"/>, else <code>CreateVisual(ctx)</code>
    /// </returns>
    /// <seealso cref="CreateVisual"/>
    /// <seealso cref="GraphCommands.ToggleGroupStateCommand"/>
    public override Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
    {
      CanvasLayer group = oldVisual as CanvasLayer;
      if (group == null)
      {
        return CreateVisual(ctx);
      }

      // Relies on the child order set up in CreateVisual: the button sits at index 1.
      ToggleButton toggle = (ToggleButton) group.Children[1];

      if (ctx.Canvas != null)
      {
        IGraph graph = ctx.Canvas.Lookup(typeof(IGraph)) as IGraph;
        if (graph != null)
        {
          IFoldingView foldingView = LookupExtensions.Get<IFoldingView>(graph);
          if (foldingView != null && foldingView.Graph.Contains(item))
          {
            toggle.IsChecked = !foldingView.IsExpanded(item);
          }
        }
      }

      // Uses GetButtonLocationParameter, so overrides of that method also apply to updates.
      labelWrapper.LabelModelParameter = GetButtonLocationParameter();
      // Restores the size stored in CreateVisual; the button is not measured again.
      labelWrapper.PreferredSize = WindowsExtensions.GetData<SizeD>(toggle);
      ((Rectangle) ((DefaultNode) labelWrapper.Owner).Layout).Set(Layout);

      IOrientedAnchor r = labelWrapper.Layout;
      ShapeRenderUtil.ApplyBoundsTransform(toggle, r, true);

      INodeStyle wrappedStyle = GetWrappedStyle();
      IVisualCreator c = wrappedStyle != null ? wrappedStyle.Renderer.GetVisualCreator(item, wrappedStyle) : null;
      if (c != null)
      {
        Visual oldChildVisual = group.Children[0];
        Visual updatedChild = c.UpdateVisual(ctx, oldChildVisual);
        // The child is replaced only when the wrapped renderer returned a new visual instance.
        if (updatedChild != oldChildVisual)
        {
          group.Children[0] = updatedChild;
        }
      }
      else
      {
        group.Children[0] = null;
      }

      return group;
    }

    /// <summary>
    /// Creates an auxiliary paintable for display of the rectangular selection wireframe
    /// around the item's layout.
    /// </summary>
    /// <returns>A paintable that paints the selection wireframe around the item's layout.</returns>
    protected virtual CanvasItemModel CreateSelectionPaintable()
    { 
      return new RectangularSelectionPaintable(item.Layout) {ClearFillProperty = true};
    }

    /// <summary>
    /// Forwards <paramref name="p"/> and <paramref name="ctx"/> to
    /// the handler of the wrapped style's renderer.
    /// </summary>
    /// <returns>
    /// True if the wrapped style is hit at <paramref name="p"/>.
    /// </returns>
    public override bool IsHit(PointD p, ICanvasContext ctx)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      // Only the wrapped style is tested, so a click on the button area outside the node does not
      // count as a hit here.
      IHitTestable hit = wrappedStyle.Renderer.GetHitTestable(item, wrappedStyle);
      if (hit != null)
      {
        if (hit.IsHit(p, ctx))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Forwards <paramref name="box"/> and <paramref name="ctx" /> to
    /// the handler of the wrapped style's renderer.
    /// </summary>
    public override bool IsInBox(RectD box, ICanvasContext ctx)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IBoxHitTester tester = wrappedStyle.Renderer.GetMarqueeTestable(item, wrappedStyle);
      return tester.IsInBox(box, ctx);
    }

    /// <summary>
    /// Forwards <paramref name="point"/> to the handler of the wrapped style's renderer.
    /// </summary>
    public override bool IsInside(PointD point)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IShapeGeometry geometry = wrappedStyle.Renderer.GetShapeGeometry(item, wrappedStyle);
      return geometry.IsInside(point);
    }

    /// <summary>
    /// Gets the outline of the wrapped style's shape geometry.
    /// </summary>
    public override GeometryPath GetOutline()
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IShapeGeometry geometry = wrappedStyle.Renderer.GetShapeGeometry(item, wrappedStyle);
      return geometry.GetOutline();
    }

    /// <summary>
    /// Gets the union of the wrapped style's bounds and the bounds of the button.
    /// </summary>
    public override RectD GetBounds(ICanvasContext ctx)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IBoundsProvider bp = wrappedStyle.Renderer.GetBoundsProvider(item, wrappedStyle);
      RectD wrappedBounds = bp.GetBounds(ctx);

      // This reuses the shared label wrapper and overwrites the state set by CreateVisual or
      // UpdateVisual.
      labelWrapper.LabelModelParameter = GetButtonLocationParameter();
      // A fixed 20 x 20 size approximates the button, because no button is measured here.
      labelWrapper.PreferredSize = (SizeD) new zaldaNia.Canvas.Geometry.Size(20, 20);
      ((Rectangle) ((DefaultNode) labelWrapper.Owner).Layout).Set(Layout);
      RectD b = OrientedRectangleExtensions.GetBounds(labelWrapper.Layout);

      // Union of both rectangles, so a button placed outside the node still lies inside the
      // bounds.
      return b + wrappedBounds;
    }

    /// <summary>
    /// Forwards <paramref name="clip"/> and <paramref name="ctx"/> to
    /// the handler of the wrapped style's renderer and also checks the bounds
    /// of the button.
    /// </summary>
    public override bool IsVisible(RectD clip, ICanvasContext ctx)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IVisibilityTest visibility = wrappedStyle.Renderer.GetVisibilityTest(item, wrappedStyle);
      // The second check covers a button that lies outside the wrapped style's visible area.
      return visibility.IsVisible(clip, ctx) || clip.Intersects(GetBounds(ctx));
    }

    /// <summary>
    /// Forwards the input to
    /// the handler of the wrapped style's renderer.
    /// </summary>
    public override PointD? GetIntersection(PointD inner, PointD outer)
    {
      INodeStyle wrappedStyle = GetWrappedStyle();
      IShapeGeometry geometry = wrappedStyle.Renderer.GetShapeGeometry(item, wrappedStyle);
      return geometry.GetIntersection(inner, outer);
    }

    /// <summary>
    /// Gets the wrapped style.
    /// </summary>
    protected virtual INodeStyle GetWrappedStyle()
    {
      return style.Wrapped;
    }

    #endregion

    /// <summary>
    /// Helper class that combines the insets of the style with the insets
    /// of the wrapped style.
    /// </summary>
    internal class CombinedInsetsProvider : IInsetsProvider<INode>
    {
      /// <summary>
      /// The insets provider does not depend on the node being rendered, because style insets are
      /// read on each call.
      /// </summary>
      private readonly INodeStyleWithButton decorator;
      private readonly IInsetsProvider<INode> decoratedProvider;

      /// <summary>
      /// Initializes a new instance.
      /// </summary>
      /// <param name="style"></param>
      /// <param name="decoratedProvider"></param>
      public CombinedInsetsProvider(INodeStyleWithButton style, IInsetsProvider<INode> decoratedProvider)
      {
        decorator = style;
        this.decoratedProvider = decoratedProvider;
      }

      public InsetsD GetInsets(INode item)
      {
        InsetsD insets = decorator.Insets;
        if (decoratedProvider != null)
        {
          InsetsD decInsets = decoratedProvider.GetInsets(item);
          // Each side takes the larger value, e.g. left 5 and 10 give 10.
          return new InsetsD(
            Math.Max(decInsets.Left, insets.Left),
            Math.Max(decInsets.Top, insets.Top),
            Math.Max(decInsets.Right, insets.Right),
            Math.Max(decInsets.Bottom, insets.Bottom)
            );
        }
        else
        {
          return new InsetsD(insets.Left, insets.Top, insets.Right, insets.Bottom);
        }
      }
    }
  }
}
