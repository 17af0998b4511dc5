/*
 * Declares an edge label model that turns a label size, the edge and end-node layouts and a model
 * parameter into an oriented label box, lists candidate placements for a label, and creates a
 * parameter back from given label bounds; DefaultParameter supplies a starting parameter.
 */
namespace zaldaNia.jalsaTro.Layout{
	public interface IEdgeLabelModel{
		object DefaultParameter{get;}
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle GetLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.SizeD labelSize,IEdgeLayout edgeLayout,INodeLayout sourceLayout,INodeLayout targetLayout,object param);
		zaldaNia.jalsaTro.Algorithms.enotn GetLabelPlacement(IEdgeLabelLayout labelLayout,IEdgeLayout edgeLayout,INodeLayout sourceLayout,INodeLayout targetLayout);
		object CreateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds,IEdgeLayout edgeLayout,INodeLayout sourceLayout,INodeLayout targetLayout);
	}

}
