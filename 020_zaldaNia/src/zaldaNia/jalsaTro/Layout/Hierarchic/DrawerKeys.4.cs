namespace zaldaNia.jalsaTro.Layout.Hierarchic {
    /// <summary>
    /// Provides the lookup keys for node spacing values used by the hierarchic drawer.
    /// </summary>
    public static class DrawerKeys {

        /// <summary>
        /// Specifies the distance from a node to its left border that should be preserved by
        /// the drawing algorithm.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";


        /// <summary>
        /// Specifies the distance from a node to its right border that should be preserved by
        /// the drawing algorithm.
        /// </summary>
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";


        /// <summary>
        /// Specifies the distance from a node to its top border that should be preserved by
        /// the drawing algorithm.
        /// </summary>
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";


        /// <summary>
        /// Specifies the distance from a node to its bottom border that should be preserved by
        /// the drawing algorithm.
        /// </summary>
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";


        /// <summary>
        /// Specifies the minimal amount of space that should be preserved around a node in
        /// all four directions.
        /// </summary>
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
