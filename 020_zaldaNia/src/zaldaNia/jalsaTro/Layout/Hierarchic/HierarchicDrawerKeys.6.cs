namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Keys are typed as object but hold strings, so lookups match by string equality. Changing a
	/// key's text breaks any lookup that still uses the old string.
	/// </summary>
	public static class HierarchicDrawerKeys
	{

		// Constant for left border distance.
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		
		/// <summary>
		/// Constant for right border distance.
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		
		/// <summary>
		/// Constant for top border distance.
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		
		/// <summary>
		/// Constant for bottom border distance.
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
		
		/// <summary>
		/// Constant for general node distance prescription.
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
