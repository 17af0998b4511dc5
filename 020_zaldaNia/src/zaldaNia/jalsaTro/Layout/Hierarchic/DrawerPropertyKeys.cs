namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// This class holds constants that are understood by the hierarchic layout
	/// drawer.
	/// </summary>
	public static class DrawerPropertyKeys
	{
		/// <summary>
		/// A node data provider key lookup constant that determines a custom left
		/// border for a node.
		/// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        
		/// <summary>
		/// A node data provider key lookup constant that determines a custom right
		/// border for a node.
		/// </summary>
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        
		/// <summary>
		/// A node data provider key lookup constant that determines a custom top
		/// border for a node.
		/// </summary>
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        
		/// <summary>
		/// A node data provider key lookup constant that determines a custom bottom
		/// border for a node.
		/// </summary>
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// A node data provider key lookup constant that determines a custom distance
		/// for a node.
		/// </summary>
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
