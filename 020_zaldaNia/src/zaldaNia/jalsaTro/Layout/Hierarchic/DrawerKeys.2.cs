namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// The keys are typed as object, so code that looks them up may compare them by reference, not
	/// by string value. A lookup should pass these same fields; an equal string literal may not
	/// match. Each value must stay unique among the keys, because two keys with the same value
	/// would store their data in a single slot.
	/// </summary>
	public static class DrawerKeys
	{

		/// <summary>
		/// Key to obtain the left border of a node's cell.
		/// </summary>
		/// <value>Returns the name of the data key under which the left border of a node's cell is stored. </value>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

		/// <summary>
		/// Key to obtain the right border of a node's cell.
		/// </summary>
		/// <value>Returns the name of the data key under which the right border of a node's cell is stored. </value>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

		/// <summary>
		/// Key to obtain the top border of a node's cell.
		/// </summary>
		/// <value>Returns the name of the data key under which the top border of a node's cell is stored. </value>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

		/// <summary>
		/// Key to obtain the bottom border of a node's cell.
		/// </summary>
		/// <value>Returns the name of the data key under which the bottom border of a node's cell is stored. </value>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// Key to obtain the node distance.
		/// </summary>
		/// <value>Returns the name of the data key under which a node's distance is stored. </value>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
