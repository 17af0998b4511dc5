namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /// <summary>
    /// Central helper class that provides static fields that can be used for node layout configuration.
    /// </summary>
    public static class HierarchicDrawerKeys
    {
        /// <summary>
        /// Specifies the left node border.
        /// </summary>
        public static readonly object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

        /// <summary>
        /// Specifies the right node border.
        /// </summary>
        public static readonly object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

        /// <summary>
        /// Specifies the top node border.
        /// </summary>
        public static readonly object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

        /// <summary>
        /// Specifies the bottom node border.
        /// </summary>
        public static readonly object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

        /// <summary>
        /// Specifies the node-to-node distance.
        /// </summary>
        public static readonly object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
