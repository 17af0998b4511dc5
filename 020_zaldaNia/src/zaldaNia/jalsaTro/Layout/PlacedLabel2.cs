/*
 * A placed label that takes a node label layout as its owner and passes it on, cast to a layout
 * item, to the matching base constructor, optionally with the internal flag.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;

namespace zaldaNia.jalsaTro.Layout
{	
	public class PlacedLabel2 : PlacedLabel
	{
		public PlacedLabel2(Point2D pos, Dimension2D size, object param, INodeLabelLayout owner) : base(pos, size, param, (ILayoutItem) owner)
		{}

		public PlacedLabel2(OrientedRectangle orientedBox, object param, INodeLabelLayout owner, bool @internal) : 
			base(orientedBox, param, (ILayoutItem) owner, @internal)
		{}

		public PlacedLabel2(Point2D pos, Dimension2D size, object param, INodeLabelLayout owner, bool @internal) : 
			base(pos, size, param, (ILayoutItem) owner, @internal)
		{}
	}

}
