/*
 * The node counterpart of IEdgeLabelModel: CreateLabelBox builds a khnnrerelkotbmkkkp box from a
 * label size, a node layout and a parameter. GetParameterForBox maps a box back to a parameter,
 * and GetModelParameter yields a qjfcc for an existing label.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface INodeLabelModel
	{
		object DefaultParameter { get; }

		khnnrerelkotbmkkkp CreateLabelBox(nssnmieeld labelSize, INodeLayout nodeLayout, object param);

		qjfcc GetModelParameter(INodeLabelLayout nl, INodeLayout nodeLayout);

		object GetParameterForBox(khnnrerelkotbmkkkp labelBounds, INodeLayout nodeLayout);
	}
}
