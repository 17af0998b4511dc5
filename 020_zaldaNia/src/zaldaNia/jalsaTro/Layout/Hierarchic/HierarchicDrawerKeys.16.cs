/*
 * Publishes five fixed, read-only key objects: four name the left, right, top and bottom sides of
 * a node border, and one names node distance, each holding a distinct string.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public static class HierarchicDrawerKeys
	{
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
