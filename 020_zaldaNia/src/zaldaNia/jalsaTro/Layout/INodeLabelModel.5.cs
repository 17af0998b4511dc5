using Rectangle=zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	/// <summary>
	/// Node label model: it turns a parameter, a label size and the node layout into an oriented
	/// label box, and GetModelParameter turns a box back into a parameter.
	/// </summary>
	public interface INodeLabelModel
	{
		object DefaultParameter
		{ get; }
		OrientedRectangle CreateLabelGeometry(YDimension labelSize, INodeLayout nodeLayout, object param);
		EdgeList GetAffectedEdges(INodeLabel nl, INodeLayout nodeLayout);
		object GetModelParameter(OrientedRectangle labelBounds, INodeLayout nodeLayout);
	}
}
