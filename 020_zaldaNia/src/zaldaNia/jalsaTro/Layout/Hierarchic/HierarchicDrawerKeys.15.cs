/*
 * Exposes five fixed string values typed as object, each a distinct key whose text names one node
 * border side or the node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class HierarchicDrawerKeys
    {
        /// <summary>
        /// Static readonly rather than const, so every reader gets the same object reference.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
