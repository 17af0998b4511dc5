/*
 * Declares five shared read-only key objects, each backed by a different string.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class HierarchicDrawerKeys
    {
        /// <summary>
        /// Typed as object, so Equals compares the string text, while == on object compares
        /// references only.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
