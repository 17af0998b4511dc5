/*
 * Declares a layout lookup that gives node, edge and label layouts per object, plus the overall
 * bounds.
 */
using ns1=zaldaNia.jalsaTro.Util;
using ns2 = zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout{
	public interface ILayout{
		INodeLayout GetNodeLayout(object node);
		IEdgeLayout GetEdgeLayout(object edge);
		INodeLabelLayout[] GetNodeLabelLayouts(object node);
		IEdgeLabelLayout[] GetEdgeLabelLayouts(object edge);
		ns2.Rectangle GetBounds();

	}

}
