/*
 * Holds five shared, read-only key objects: one for each node border side, plus one for node
 * distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class HierarchicDrawerKeys

    {
        /// <summary>
        /// Each key is typed as object, so callers see an opaque key, while its string keeps it
        /// distinct.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
