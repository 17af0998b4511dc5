/*
 * A label layout for nodes: adds the INodeLabelModel it uses to the boxes and user data inherited
 * from ILabelLayout.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface INodeLabelLayout : ILabelLayout
	{
		INodeLabelModel LabelModel { get; }
	}
}
