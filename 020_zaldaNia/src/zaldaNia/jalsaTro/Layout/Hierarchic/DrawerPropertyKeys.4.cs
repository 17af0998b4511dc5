/*
 * Holds five static read-only keys, each a distinct string typed as object, for node border sides
 * and node distance.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    public static class DrawerPropertyKeys
    {
        /// <summary>
        /// Because these fields are typed as object, comparing keys with == checks reference
        /// identity, not string contents.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
