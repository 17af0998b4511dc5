namespace zaldaNia.jalsaTro.Layout.Hierarchic {

	/// <summary>
	/// The keys are typed object but hold strings, so lookups compare by string equality: a
	/// different instance with the same text still matches. Changing any key's text breaks every
	/// provider registered under the old text.
	/// </summary>
	public static class HierarchicDrawerKeys {

		/// <summary>
		/// the DataProvider key for additional left margin to be reserved for the node label layout.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

		/// <summary>
		/// the DataProvider key for additional right margin to be reserved for the node label layout.
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

		/// <summary>
		/// the DataProvider key for additional top margin to be reserved for the node label layout.
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

		/// <summary>
		/// the DataProvider key for additional bottom margin to be reserved for the node label layout.
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// key for the object that provides the minimal distance per node.
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
