/*
 * Defines five read-only keys, each a string typed as object, that name drawer settings: a border
 * for each side of a node and a distance between nodes.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class HierarchicDrawerKeys
    {
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        /// <summary>
        /// The spacing key, kept apart from the four per-side border keys above.
        /// </summary>
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
