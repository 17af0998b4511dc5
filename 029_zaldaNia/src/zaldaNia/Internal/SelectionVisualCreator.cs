/*
 * Shows an element built from a data template over the bounds of a graph selection as computed for
 * one node. CreateVisual builds a CanvasContainer holding one element made from the template, then
 * arranges it through UpdateVisual. UpdateVisual reuses a container with exactly one child and
 * rebuilds anything else. It places that child at the bounds from GetBounds, anchored at the
 * top-left.
 */
using System.Windows;
using System.Windows.Media;
using zaldaNia.Controls;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zaldaNia.Internal
{
  /*
   * Creates a visual from a data template and arranges it at the bounds of the selection
   * relative to a node.
   */
  internal class SelectionVisualCreator : IVisualCreator
  {
    private readonly IGraphSelection selection;
    private readonly INode node;
    private readonly DataTemplate template;

    public IGraphSelection Selection
    {
      get { return selection; }
    }

    public INode Node
    {
      get { return node; }
    }

    public DataTemplate Template
    {
      get { return template; }
    }

    public SelectionVisualCreator(IGraphSelection selection, INode node, DataTemplate template)
    {
      this.selection = selection;
      this.node = node;
      this.template = template;
    }

    public Visual CreateVisual(IRenderContext context)
    {
      CanvasContainer container = new CanvasContainer();
      // The element is created at the origin; its real position is applied later by UpdateVisual.
      FrameworkElement visual = CanvasControl.CreateTemplateElement(template, new PointD(0, 0));
      container.Children.Add(visual);
      return UpdateVisual(context, container);
    }

    public Visual UpdateVisual(IRenderContext context, Visual oldVisual)
    {
      // Any visual that is not a CanvasContainer is discarded and rebuilt from the template.
      if(!(oldVisual is CanvasContainer))
        return CreateVisual(context);

      CanvasContainer canvasContainer = (CanvasContainer)oldVisual;
      if(canvasContainer.Children.Count != 1)
        return CreateVisual(context);

      FrameworkElement visual = canvasContainer.Children[0] as FrameworkElement;
      // A single child that is not a FrameworkElement is returned as it is, without being
      // arranged.
      if(visual == null)
        return canvasContainer;

      RectD bounds = GetBounds();
      ElementArranger.Arrange(context, visual, canvasContainer, bounds, ElementArranger.Placement.TOP_LEFT);
      return canvasContainer;
    }

    /// <summary>
    /// Virtual so subclasses can supply other bounds. The default asks GraphSelectionUtil for the
    /// bounds of the selection together with the node.
    /// </summary>
    protected virtual RectD GetBounds()
    {
      return GraphSelectionUtil.GetBounds(selection, node);
    }
  }
}
