namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /// <summary>
    /// Holds the constants for the node placement Drawers that might be used to define spacing between nodes in the resulting drawing.
    /// </summary>

    public static class DrawerPropertyKeys
    {
        /// <summary>
        /// Specifies the string constant used as key for the left border spacing of the associated node.
        /// </summary>
        public readonly static object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";

        /// <summary>
        /// Specifies the string constant used as key for the right border spacing of the associated node.
        /// </summary>
        public readonly static object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";

        /// <summary>
        /// Specifies the string constant used as key for the top border spacing of the associated node.
        /// </summary>
        public readonly static object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";

        /// <summary>
        /// Specifies the string constant used as key for the bottom border spacing of the associated node.
        /// </summary>
        public readonly static object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";

        /// <summary>
        /// Specifies the string constant used as key for the general node to node distance.
        /// </summary>
        public readonly static object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
