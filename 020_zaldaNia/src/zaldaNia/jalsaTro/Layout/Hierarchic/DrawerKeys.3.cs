/*
 * Supplies five fixed key objects, four for the sides of a node border and one for node distance;
 * each is a readonly string typed as object, so callers can use it as an opaque key.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    public static class DrawerKeys {
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
