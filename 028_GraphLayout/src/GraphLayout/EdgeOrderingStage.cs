/*
 * Collects per-node and per-edge data for a layout stage and writes it into the graph when
 * ApplyLayout runs. Most properties create an empty map on first read, and their setters can
 * replace it. ApplyLayout passes the backing fields, so a map that was never read or set reaches
 * the helpers as null. Edge ordering comes from one of two sources: explicit per-node comparers
 * win, and otherwise per-node sort keys become one comparison shared by all nodes.
 */
using System;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class EdgeOrderingStage : LayoutBindingBase
    {
        private SelectedItemBinding<INode> nodeItems;
        private EdgeBoundMap<INode, BranchKeys.NodeStyleValue> nodeStyleProvider;
        private DataMap<INode, NodeDataRecord> nodeDataMap;
        private GraphBoundsData groupLayoutOptions;
        private DataMap<IEdge, BendData> edgeDataMap;
        private DataMap<INode, int> nodeIndexMap;
        private DataMap<INode, object> nodeUserDataMap;
        private DataMap<INode, IComparable> nodeSortKeys;
        private DataMap<INode, Comparison<IEdge>> edgeComparers;

        #region node and edge maps

        /// <summary>
        /// When first read without having been set, the binding is created with ValueSource set to
        /// NodeKeys.ItemsKey, the same key ApplyLayout writes it under.
        /// </summary>
        [NotNull]
        public SelectedItemBinding<INode> NodeItems
        {
            get
            {
                return nodeItems ?? (nodeItems = new SelectedItemBinding<INode> { ValueSource = NodeKeys.ItemsKey });
            }
            set
            {
                nodeItems = value;
            }
        }

        /// <summary>
        /// Unlike the other members this has no lazy default, so it stays null until it is
        /// assigned.
        /// </summary>
        [Nullable]
        public EdgeBoundMap<INode, BranchKeys.NodeStyleValue> NodeStyleProvider
        {
            get
            {
                return nodeStyleProvider;
            }
            set
            {
                nodeStyleProvider = value;
            }
        }

        [NotNull]
        public DataMap<INode, NodeDataRecord> NodeDataMap
        {
            get
            {
                return nodeDataMap ?? (nodeDataMap = new DataMap<INode, NodeDataRecord>());
            }
            set
            {
                nodeDataMap = value;
            }
        }

        /// <summary>
        /// The getter replaces a null field with a new GraphBoundsData, so only the field, never
        /// the getter's result, can be null.
        /// </summary>
        [Nullable]
        public GraphBoundsData GroupLayoutOptions
        {
            get
            {
                return groupLayoutOptions ?? (groupLayoutOptions = new GraphBoundsData());
            }
            set
            {
                groupLayoutOptions = value;
            }
        }

        [NotNull]
        public DataMap<IEdge, BendData> EdgeDataMap
        {
            get
            {
                return edgeDataMap ?? (edgeDataMap = new DataMap<IEdge, BendData>());
            }
            set
            {
                edgeDataMap = value;
            }
        }

        [NotNull]
        public DataMap<INode, int> NodeIndexMap
        {
            get
            {
                return nodeIndexMap ?? (nodeIndexMap = new DataMap<INode, int>());
            }
            set
            {
                nodeIndexMap = value;
            }
        }

        [NotNull]
        public DataMap<INode, object> NodeUserDataMap
        {
            get
            {
                return nodeUserDataMap ?? (nodeUserDataMap = new DataMap<INode, object>());
            }
            set
            {
                nodeUserDataMap = value;
            }
        }

        [NotNull]
        public DataMap<INode, IComparable> NodeSortKeys
        {
            get
            {
                return nodeSortKeys ?? (nodeSortKeys = new DataMap<INode, IComparable>());
            }
            set
            {
                nodeSortKeys = value;
            }
        }

        [NotNull]
        public DataMap<INode, Comparison<IEdge>> EdgeComparers
        {
            get
            {
                return edgeComparers ?? (edgeComparers = new DataMap<INode, Comparison<IEdge>>());
            }
            set
            {
                edgeComparers = value;
            }
        }
        #endregion

        /// <summary>
        /// If edgeComparers has any mapping, it is used alone and nodeSortKeys is ignored. If
        /// neither map has a mapping, nothing is written under EdgeComparerKey. The lambda maps
        /// each algorithm edge back to its original IEdge through layoutData, so the comparers
        /// receive the caller's edges.
        /// </summary>
        private void ApplyEdgeOrdering(LayoutGraphAdapter graph, GraphLayoutData layoutData)
        {
            if (edgeComparers != null && edgeComparers.HasAnyMapping())
            {
                ApplyComparers<INode, IEdge>(graph, BranchKeys.EdgeComparerKey, edgeComparers,
                      edge => (IEdge)layoutData.GetOriginalEdge((zaldaNia.Algorithms.Edge)edge));
                return;
            }
            if (nodeSortKeys != null && nodeSortKeys.HasAnyMapping())
            {
                // Constant applies the one comparison built from the sort keys to every node.
                ApplyComparers<INode, IEdge>(graph, BranchKeys.EdgeComparerKey,
                      new DataMap<INode, Comparison<IEdge>> { Constant = CreateComparison(nodeSortKeys.CreateMapping()) },
                      edge => (IEdge)layoutData.GetOriginalEdge((zaldaNia.Algorithms.Edge)edge));
            }
        }

        /// <summary>
        /// Orders two edges by the value nodeValues holds for EdgeEndpoints.GetTargetIndex of each
        /// edge. Null values sort after all non-null ones: with l null and r equal to 5 the result
        /// is 1, so the first edge goes after the second, and two nulls compare equal.
        /// </summary>
        private static Comparison<IEdge> CreateComparison([NotNull] EdgeBoundMap<INode, IComparable> nodeValues)
        {
            return (first, second) =>
            {
                IComparable l = nodeValues[EdgeEndpoints.GetTargetIndex(first)], 
                            r = nodeValues[EdgeEndpoints.GetTargetIndex(second)];

                if (l == null && r == null) return 0;
                if (l == null) return 1;
                if (r == null) return -1;
                return l.CompareTo(r);
            };
        }

        /// <summary>
        /// The fields are passed instead of the properties, so unused maps are not created here.
        /// NodeStyleProvider is the one exception, but its getter returns the field unchanged.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyDefaultedMapping(graph, NodeKeys.ItemsKey, nodeItems);
            ApplyBoundMapping(graph, BranchKeys.NodeStyleKey, NodeStyleProvider);
            ApplyNodeMapping(graph, NodeDataRecord.DataKey, nodeDataMap);
            ApplyNodeMapping(graph, EdgeKeys.BendDataKey, edgeDataMap);
            ApplySettings(graph, GraphBoundsData.DataKey, groupLayoutOptions);
            ApplyNodeMapping(graph, BranchKeys.NodeIndexKey, nodeIndexMap);
            ApplyNodeMapping(graph, NodeKeys.UserDataKey, nodeUserDataMap);
            ApplyEdgeOrdering(graph, layoutData);
        }
    }
}
