/*
 * Defines five shared read-only key objects, each a distinct fixed string, for the four node
 * border sides and a node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public static class HierarchicDrawerKeys
	{
		/// <summary>
		/// The field is readonly, so the key cannot be reassigned, and each key's text differs from
		/// the other four.
		/// </summary>
		public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
		
		public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
		
		public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
		
		public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
		
		public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
	}
}
