/*
 * Holds five read-only string keys, typed as object, that name the left, right, top and bottom
 * node borders and the node distance of the hierarchic drawer.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Because the fields are typed object, == between them compares references rather than text,
	/// while Equals still compares the string contents.
	/// </summary>
	public static class HierarchicDrawerKeys
	{
		/// <summary>
		/// "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT"
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

		/// <summary>
		/// "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT"
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

		/// <summary>
		/// "y.layout.hierarchic.Drawer.NODE_BORDER_TOP"
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

		/// <summary>
		/// "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM"
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// "y.layout.hierarchic.Drawer.NODE_DISTANCE"
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
