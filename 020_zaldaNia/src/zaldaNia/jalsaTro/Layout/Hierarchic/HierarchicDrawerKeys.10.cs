namespace zaldaNia.jalsaTro.Layout.Hierarchic {
	
	/// <summary>
	/// Provides list of keys used by the layout.
	/// </summary>
	public static class HierarchicDrawerKeys {
		
		/// <summary>
		/// Constant indicating desired distance between left container border and child nodes' bounding box.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		
		/// <summary>
		/// Constant indicating desired distance between right container border and child nodes' bounding box.
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		
		/// <summary>
		/// Constant indicating desired distance between top container border and child nodes' bounding box.
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		
		/// <summary>
		/// Constant indicating desired distance between bottom container border and child nodes' bounding box.
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
		
		/// <summary>
		/// Constant indicating desired distance between descendant nodes and the bounding box of a group node.
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
