/*
 * Supplies bounds settings, node styles, a node filter, per-node ratios, edge bends and an
 * optional node ordering to a sorted layout through the adapter. The containers are created lazily
 * by their getters but passed to the adapter from their fields, so unread ones arrive as null. The
 * comparison is only handed over when one has been set.
 */
using System;
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class SortedNodeSettings : LayoutBindingBase
    {
        [Nullable]
        public GraphBoundsData Config
        {
            get { return config ?? (config = new GraphBoundsData()); }
            set { config = value; }
        }

        private GraphBoundsData config;

        [NotNull]
        public DataMap<INode, NodeDataRecord> NodeStyles
        {
            get { return nodeStyles ?? (nodeStyles = new DataMap<INode, NodeDataRecord>()); }
            set { nodeStyles = value; }
        }

        private DataMap<INode, NodeDataRecord> nodeStyles;

        [NotNull]
        public ItemFilter<INode> NodeList
        {
            get { return nodeList ?? (nodeList = new ItemFilter<INode>()); }
            set { nodeList = value; }
        }

        private ItemFilter<INode> nodeList;

        [NotNull]
        public DataMap<INode, double> NodeRatios
        {
            // A map built here gives each node without its own entry a ratio of 0.2; an assigned
            // map keeps whatever default it already has.
            get
            {
                if (nodeRatios == null)
                {
                    var ratios = new DataMap<INode, double>();
                    ratios.SetDefault(0.2);
                    nodeRatios = ratios;
                }
                return nodeRatios;
            }
            set { nodeRatios = value; }
        }

        private DataMap<INode, double> nodeRatios;

        [NotNull]
        public DataMap<IEdge, BendData> EdgeBends
        {
            get { return edgeBends ?? (edgeBends = new DataMap<IEdge, BendData>()); }
            set { edgeBends = value; }
        }

        private DataMap<IEdge, BendData> edgeBends;

        [Nullable]
        public Comparison<INode> NodeComparer
        {
            get { return nodeComparer; }
            set { nodeComparer = value; }
        }

        private Comparison<INode> nodeComparer;

        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplySettings<GraphBoundsData>(adapter, GraphBoundsData.DataKey, config);
            ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, nodeStyles);
            ApplyObjectMapping<INode>(adapter, SortedLayout.NodeListKey, nodeList);
            ApplyNodeMapping<INode, double>(adapter, SortedLayout.NodeRatiosKey, nodeRatios);
            ApplyNodeMapping<IEdge, BendData>(adapter, EdgeKeys.BendKey, edgeBends);

            // With no comparison set, this method writes no comparer to the adapter.
            Comparison<INode> comparer = NodeComparer;
            if (comparer != null)
            {
                // The single Comparison is wrapped in a DataMap and applied under
                // NodeComparerDpKey; each item is mapped back to a graph node by casting it to
                // NodeRef with as and looking it up in layoutData, so an item that is not a
                // NodeRef reaches GetNode as null.
                ApplyComparers<INode, INode>(adapter, (TypedResultKey<IComparer<object>>)SortedLayout.NodeComparerDpKey, new DataMap<INode, Comparison<INode>>(comparer), item => (INode)layoutData.GetNode(item as NodeRef));
            }
        }
    }
}
