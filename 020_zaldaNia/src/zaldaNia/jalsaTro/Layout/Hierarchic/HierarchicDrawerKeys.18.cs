/*
 * Holds five read-only string keys, typed as object, each naming a node border side or node
 * distance under one shared dotted prefix.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    public static class HierarchicDrawerKeys {
        /// <summary>
        /// Because the fields are typed as object, comparing with == checks reference identity
        /// rather than string content.
        /// </summary>
        public static readonly object NodeBorderLeft =
            "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        public static readonly object NodeBorderRight =
            "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        public static readonly object NodeBorderTop =
            "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        public static readonly object NodeBorderBottom =
            "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        public static readonly object NodeDistance =
            "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
