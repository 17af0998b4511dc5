/*
 * A layout label whose placement is described by a node label model.
 */
using zaldaNia.jalsaTro.Algorithms;
using Rectangle=zaldaNia.jalsaTro.Algorithms.Geometry.YRectangle;
using zaldaNia.jalsaTro.Algorithms.Geometry;
namespace zaldaNia.jalsaTro.Layout
{
	public interface INodeLabel: ILayoutLabel
	{
		INodeLabelModel LabelModel
		{ get; }
	}
}
