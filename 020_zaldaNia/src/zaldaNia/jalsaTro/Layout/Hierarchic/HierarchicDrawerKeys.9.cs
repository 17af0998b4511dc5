using System;


namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
    /// <summary>
    /// Contains key objects that can be registered as special data providers in the graph layout.
    /// </summary>
    public static class HierarchicDrawerKeys
    {
        /// <summary>
        /// identifier for the minimal node space required to the left of the node center.
        /// </summary>
        public static readonly Object NodeBorderLeft = "y.layout.hierarchic.Drawer.NODE_BORDER_LEFT";
        /// <summary>
        /// identifier for the minimal node space required to the right of the node center.
        /// </summary>
        public static readonly Object NodeBorderRight = "y.layout.hierarchic.Drawer.NODE_BORDER_RIGHT";
        /// <summary>
        /// identifier for the minimal node space required above the node center.
        /// </summary>
        public static readonly Object NodeBorderTop = "y.layout.hierarchic.Drawer.NODE_BORDER_TOP";
        /// <summary>
        /// identifier for the minimal node space required below the node center.
        /// </summary>
        public static readonly Object NodeBorderBottom = "y.layout.hierarchic.Drawer.NODE_BORDER_BOTTOM";
        /// <summary>
        /// identifier for the data provider key that provides additional horizontal space for each node.
        /// </summary>
        public static readonly Object NodeDistance = "y.layout.hierarchic.Drawer.NODE_DISTANCE";
    }
}
