#region Using directives
using System.Configuration;
using zaldaNia.jalsaTro.Layout.Hierarchic;
#endregion

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Class containing the lookup keys of the hierarchic drawer's spacing settings.
	/// </summary>
	public static class HierarchicDrawerKeys
	{
		/// <summary>
		/// Configuration key for specifying the minimal distance between
		/// the left side of a node and a connected edge.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

		/// <summary>
		/// Configuration key for specifying the minimal distance between
		/// the right side of a node and a connected edge.
		/// </summary>
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

		/// <summary>
		/// Configuration key for specifying the minimal distance between
		/// the top side of a node and a connected edge.
		/// </summary>
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

		/// <summary>
		/// Configuration key for specifying the minimal distance between
		/// the bottom side of a node and a connected edge.
		/// </summary>
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

		/// <summary>
		/// Configuration key for specifying the distance between
		/// the left or right side of a node and a connected edge.
		/// </summary>
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
