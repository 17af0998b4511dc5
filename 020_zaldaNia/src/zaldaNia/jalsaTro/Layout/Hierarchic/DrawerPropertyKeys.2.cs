/*
 * Holds five read-only keys, each a distinct string typed as object, for the four node border
 * sides and node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class DrawerPropertyKeys
    {
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        /// <summary>
        /// Shares the border keys' prefix but names spacing, not a side.
        /// </summary>
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
