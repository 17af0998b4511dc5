/*
 * Supplies the layout for a given node or edge, the label layouts attached to each, and an overall
 * bounds Rectangle.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using zaldaNia.jalsaTro.Util.Geom;

  public interface ILayoutDataProvider
  {
    INodeLayout GetNodeLayout(object node);

    IEdgeLayout GetEdgeLayout(object edge);

    INodeLabelLayout[] GetNodeLabelLayouts(object node);

    IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);

    Rectangle GetBounds();
  }
}
