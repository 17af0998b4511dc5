/*
 * Holds five shared, read-only keys whose values are distinct strings naming hierarchic drawer
 * node settings.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class HierarchicDrawerKeys 
    {
        /// <summary>
        /// The four border keys cover left, right, top and bottom; NodeDistance is separate.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop =  "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance =     "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
