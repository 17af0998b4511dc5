namespace zaldaNia.jalsaTro.Layout {
	/// <summary>
	/// Declares an edge label model with a default parameter. CalculateLabelBox turns a label size
	/// and a parameter object into an OrientedRectangle for given edge and end-node layouts.
	/// CalculateParameter takes an OrientedRectangle and returns a parameter object.
	/// CalculateLabelPosition returns a YPointPath for a label layout.
	/// </summary>
	public interface IEdgeLabelModel {
		object DefaultParameter { get; }
		zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle CalculateLabelBox(zaldaNia.jalsaTro.Algorithms.Geometry.ISize labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);
		zaldaNia.jalsaTro.Algorithms.YPointPath CalculateLabelPosition(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
		object CalculateParameter(zaldaNia.jalsaTro.Algorithms.Geometry.OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}
}
