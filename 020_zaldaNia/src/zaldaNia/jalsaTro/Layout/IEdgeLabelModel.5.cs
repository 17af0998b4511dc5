/*
 * Edge label model: given a label size, the edge layout and both end node layouts,
 * CreateLabelGeometry turns a parameter into an oriented label box, and GetModelParameter turns a
 * box back into a parameter. DefaultParameter supplies a starting parameter, and GetAffectedEdges
 * lists edges touched by a label.
 */
using System;
using Geometry=zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	public interface IEdgeLabelModel
	{
		Object DefaultParameter
		{ get; }
		OrientedRectangle CreateLabelGeometry(YDimension labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, Object param);
		EdgeList GetAffectedEdges(IEdgeLabel labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
		Object GetModelParameter(OrientedRectangle labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}
}
