/*
 * Declares a node label model that turns a label size, the node layout and a model parameter into
 * an oriented label box, lists candidate placements, and creates a parameter back from given label
 * bounds.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface INodeLabelModel{
		object DefaultParameter{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle GetLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.SizeD labelSize,INodeLayout nodeLayout,object param);
		zaldaNia.jalsaTro.Algorithms.enotn GetLabelPlacement(INodeLabelLayout nl,INodeLayout nodeLayout);
		object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds,INodeLayout nodeLayout);
	}

}
