/*
 * Holds five read-only keys, typed as object and set to strings, naming the left, right, top and
 * bottom node borders and a node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public static class HierarchicDrawerKeys
	{
		/// <summary>
		/// Because the fields are typed object, == on them compares references, not string
		/// contents.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
