/*
 * Exposes five read-only object keys, each a distinct string, for looking up node border and node
 * distance values.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	public static class HierarchicDrawerKeys {
		/// <summary>
		/// The four border keys share one prefix and differ only in their final side name.
		/// </summary>
		public static readonly object NodeBorderLeft   = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		public static readonly object NodeBorderRight  = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		public static readonly object NodeBorderTop    = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
		public static readonly object NodeDistance     = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
