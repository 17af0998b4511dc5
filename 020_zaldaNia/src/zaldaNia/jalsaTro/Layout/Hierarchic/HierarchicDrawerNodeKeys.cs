using System;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /**
     * Contains the known data keys for node borders and node distances of the hierarchic drawer.
     */
    public static class HierarchicDrawerNodeKeys
    {
        /// <summary>
        /// Keys are typed Object so lookups match by the string's value; renaming or changing any
        /// string breaks every reader and writer still using the old text.
        /// </summary>
        public static readonly Object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

        public static readonly Object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

        public static readonly Object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

        public static readonly Object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

        /// <summary>
        /// Read as the minimum distance to neighbouring nodes, unlike the four border-width keys
        /// above.
        /// </summary>
        public static readonly Object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
