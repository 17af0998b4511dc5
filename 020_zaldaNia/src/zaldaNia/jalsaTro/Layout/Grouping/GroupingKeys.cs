using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
    /// <summary>
    /// Keys for supporting and identifying grouped graphs.
    /// </summary>
    public static class GroupingKeys
    {
        /// <summary>
        /// A key for the data provider that will be registered in the node map
        /// of a graph which contains an identification for each node.
        /// </summary>
        public static readonly Object NodeIdDpKey = "y.layout.grouping.GroupingKeys.NODE_ID_DPKEY";

        /// <summary>
        /// A key for the data provider that will be registered in the node map
        /// of a graph which contains an identification for the parent node of
        /// each node.
        /// </summary>
        public static readonly Object ParentNodeIdDpKey = "y.layout.grouping.GroupingKeys.PARENT_NODE_ID_DPKEY";

        /// <summary>
        /// A key for the data provider that will be registered in the node map
        /// of a graph which indicates whether or not a node is represented as
        /// a group node inside a graph.
        /// </summary>
        public static readonly Object GroupDpKey = "y.layout.grouping.GroupingKeys.GROUP_DPKEY";

        /// <summary>
        /// A key for the data provider that will be registered in the node map
        /// of a graph which indicates whether or not a layout algorithm should
        /// respect non-emptyness of a group node's insets.
        /// </summary>
        public static readonly Object GroupNodeInsetsDpKey = "y.layout.grouping.GroupingKeys.GROUP_NODE_INSETS_DPKEY.";

        /// <summary>
        /// Key for node specific minimum size constraints.
        /// </summary>
        public static readonly Object MinimumNodeSizeDpKey = "y.layout.grouping.GroupingKeys.MINIMUM_BOUNDS_DPKEY";
    }
}
