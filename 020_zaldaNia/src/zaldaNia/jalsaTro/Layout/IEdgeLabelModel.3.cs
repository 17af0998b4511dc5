/*
 * Converts between model parameters and label boxes for edge labels. CreateLabelBox turns a label
 * size, the edge, source and target layouts, and a parameter into a khnnrerelkotbmkkkp box.
 * GetParameterForBox maps such a box back to a parameter object, and GetModelParameter derives a
 * qjfcc from an existing IEdgeLabelLayout. DefaultParameter supplies the parameter object used by
 * default.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface IEdgeLabelModel
	{
		object DefaultParameter { get; }

		khnnrerelkotbmkkkp CreateLabelBox(nssnmieeld labelSize, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout, object param);

		qjfcc GetModelParameter(IEdgeLabelLayout labelLayout, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);

		object GetParameterForBox(khnnrerelkotbmkkkp labelBounds, IEdgeLayout edgeLayout, INodeLayout sourceLayout, INodeLayout targetLayout);
	}
}
