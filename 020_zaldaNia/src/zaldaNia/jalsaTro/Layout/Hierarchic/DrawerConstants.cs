namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Miscellaneous hierarchic constants.
	/// </summary>
	public static class DrawerConstants
	{
		///<summary>
		/// The name of the node value holding the overhanging sense of node border left.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

		///<summary>
		/// The name of the node value holding the overhanging sense of node border right.
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

		///<summary>
		/// The name of the node value holding the overhanging sense of node border top.
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

		///<summary>
		/// The name of the node value holding the overhanging sense of node border bottom.
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// The name of the node value holding the node distance.
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
