/*
 * Collects per-item and graph-wide settings for a layout run in five LayoutBindingBase subclasses
 * and adds one extension method on GraphCore.IGraph. Each class keeps its maps, filters, selectors
 * and settings in private fields behind properties whose getters create an empty instance on first
 * read, so callers can fill them without constructing them first. When a layout runs, each
 * ApplyLayout override passes its fields to the inherited Apply* helpers, pairing each field with
 * one AlgorithmCore or LayoutGraphAdapter key. The overrides read the fields, not the properties,
 * so a member that was never read or assigned is passed as null rather than as an empty instance.
 * GraphDataMapping also forwards the same adapter, scope and layoutData to a nested GridPlacement.
 */
using System;
using System.Collections.Generic;

namespace GraphLayout
{
    /// <summary>
    /// Binds identifiers, label selection, routing styles, spacing, data records, connection lists,
    /// label configuration and four object-valued maps to their keys. Each field's key type comes
    /// from its declaration, not its name: several fields named for nodes are keyed by
    /// GraphCore.IEdge. Nested GridPlacement settings are chained in through NestedSerializer.
    /// </summary>
    public class GraphDataMapping : LayoutBindingBase
    {
        /// <summary>
        /// Identifier binding for GraphCore.IEdge items. It stays null until NodeTable is read or
        /// assigned.
        /// </summary>
        private SelectedItemBinding<GraphCore.IEdge> nodeTable;

        /// <summary>
        /// Identifier binding for zaldaNia.Graph.INode items. It is created with NodeKeys.NodeIdKey
        /// as its ValueSource.
        /// </summary>
        private SelectedItemBinding<zaldaNia.Graph.INode> graphNodeTable;

        /// <summary>
        /// Filter over labels that ApplyLayout sends to ApplyObjectMapping under
        /// LabelSelectionKeys.SelectedKey.
        /// </summary>
        private ItemFilter<GraphCore.ILabel> groupEntries;

        /// <summary>
        /// Values that ApplyLayout sends under RoutingKeys.EdgeStyleKey. This is separate from the
        /// registry that goes under EdgeStyleRegistryKey.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.EdgeRoutingStyle> nodeStyleMap;

        /// <summary>
        /// Label-keyed doubles that ApplyLayout sends under RoutingKeys.LabelSpacingKey.
        /// </summary>
        private DataMap<GraphCore.ILabel, double> edgeWeights;

        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> nodeLocations;

        /// <summary>
        /// Same type as nodeSizes. The two maps differ only in key: this one goes to
        /// EdgeKeyTable.OffsetKey, so swapping them swaps their meaning.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeOffsets;

        /// <summary>
        /// Goes to EdgeKeyTable.SizeKey.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeSizes;

        /// <summary>
        /// Edge-keyed collections of ConnectionRef sent under ConnectionRef.EdgeListKey. The
        /// nodeGroupLists field of the same type goes under GroupListKey instead.
        /// </summary>
        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> nodeEdgeLists;

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> nodeGroupLists;

        /// <summary>
        /// Per-node label configuration sent under LabelData.ConfigKey.
        /// </summary>
        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.LabelData> nodeLabelConfigs;

        /// <summary>
        /// First of four object-valued maps. ApplyLayout pairs nodeTags with TagKey,
        /// nodeAnnotations with AnnotationKey, nodeValues with ValueKey and nodeMetadata with
        /// MetadataKey, calling them in an order that differs from the field order.
        /// </summary>
        private DataMap<GraphCore.IEdge, object> nodeTags;

        private DataMap<GraphCore.IEdge, object> nodeValues;

        private DataMap<GraphCore.IEdge, object> nodeAnnotations;

        private DataMap<GraphCore.IEdge, object> nodeMetadata;

        /// <summary>
        /// A registry rather than a DataMap. ApplyLayout calls its CollectValues directly instead
        /// of going through an Apply* helper.
        /// </summary>
        private MappingRegistry<GraphCore.IEdge, AlgorithmCore.RoutingPreference> nodeDataMap;

        /// <summary>
        /// Graph-wide settings passed to ApplySettings under GraphBoundsData.SettingsKey.
        /// </summary>
        private AlgorithmCore.GraphBoundsData layoutOptions;

        /// <summary>
        /// Nested settings object whose own ApplyLayout runs at the end of this class's
        /// ApplyLayout.
        /// </summary>
        private GridPlacement nestedSerializer;

        /// <summary>
        /// Label placements sent under LayoutGraphAdapter.EdgeLabelPlacementKey.
        /// </summary>
        private DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> edgeRoutes;

        [GraphCore.NotNullAttribute]public SelectedItemBinding<GraphCore.IEdge> NodeTable
        {
            get
            {
                // The default instance carries ValueSource = EdgeIdKey. Assigning null and reading
                // again yields a fresh binding with that same default, and any earlier
                // configuration is lost.
                return nodeTable ?? (nodeTable = new SelectedItemBinding<GraphCore.IEdge> { ValueSource = AlgorithmCore.NodeKeys.EdgeIdKey });
            }
            set
            {
                // No null check. Assigning null clears the field, and ApplyLayout then receives
                // null until a later read of the getter recreates the binding.
                nodeTable = value;
            }
        }

        [GraphCore.NotNullAttribute]public SelectedItemBinding<zaldaNia.Graph.INode> GraphNodeTable
        {
            get
            {
                // Same lazy pattern as NodeTable, but the default ValueSource is
                // NodeKeys.NodeIdKey.
                return graphNodeTable ?? (graphNodeTable = new SelectedItemBinding<zaldaNia.Graph.INode> { ValueSource = AlgorithmCore.NodeKeys.NodeIdKey });
            }
            set
            {
                graphNodeTable = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemFilter<GraphCore.ILabel> GroupEntries
        {
            get
            {
                return groupEntries ?? (groupEntries = new ItemFilter<GraphCore.ILabel>());
            }
            set
            {
                groupEntries = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.EdgeRoutingStyle> NodeStyleMap
        {
            get
            {
                // Reading the property is enough to create the map. ApplyLayout then passes an
                // empty instance instead of null.
                return nodeStyleMap ?? (nodeStyleMap = new DataMap<GraphCore.IEdge, AlgorithmCore.EdgeRoutingStyle>());
            }
            set
            {
                nodeStyleMap = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.ILabel, double> EdgeWeights
        {
            get
            {
                return edgeWeights ?? (edgeWeights = new DataMap<GraphCore.ILabel, double>());
            }
            set
            {
                edgeWeights = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> NodeLocations
        {
            get
            {
                return nodeLocations ?? (nodeLocations = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>());
            }
            set
            {
                nodeLocations = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeOffsets
        {
            get
            {
                return nodeOffsets ?? (nodeOffsets = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
            }
            set
            {
                nodeOffsets = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeSizes
        {
            get
            {
                return nodeSizes ?? (nodeSizes = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
            }
            set
            {
                nodeSizes = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> NodeEdgeLists
        {
            get
            {
                return nodeEdgeLists ?? (nodeEdgeLists = new DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>>());
            }
            set
            {
                nodeEdgeLists = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> NodeGroupLists
        {
            get
            {
                return nodeGroupLists ?? (nodeGroupLists = new DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>>());
            }
            set
            {
                nodeGroupLists = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.LabelData> NodeLabelConfigs
        {
            get
            {
                return nodeLabelConfigs ?? (nodeLabelConfigs = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.LabelData>());
            }
            set
            {
                nodeLabelConfigs = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, object> NodeTags
        {
            get
            {
                return nodeTags ?? (nodeTags = new DataMap<GraphCore.IEdge, object>());
            }
            set
            {
                nodeTags = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, object> NodeValues
        {
            get
            {
                return nodeValues ?? (nodeValues = new DataMap<GraphCore.IEdge, object>());
            }
            set
            {
                nodeValues = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, object> NodeAnnotations
        {
            get
            {
                return nodeAnnotations ?? (nodeAnnotations = new DataMap<GraphCore.IEdge, object>());
            }
            set
            {
                nodeAnnotations = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, object> NodeMetadata
        {
            get
            {
                return nodeMetadata ?? (nodeMetadata = new DataMap<GraphCore.IEdge, object>());
            }
            set
            {
                nodeMetadata = value;
            }
        }

        [GraphCore.NotNullAttribute]public MappingRegistry<GraphCore.IEdge, AlgorithmCore.RoutingPreference> NodeDataMap
        {
            get
            {
                // Reading this property has a side effect on ApplyLayout: once the registry
                // exists, its CollectValues runs on every layout, even if nothing was registered.
                return nodeDataMap ?? (nodeDataMap = new MappingRegistry<GraphCore.IEdge, AlgorithmCore.RoutingPreference>());
            }
            set
            {
                nodeDataMap = value;
            }
        }

        [GraphCore.NullableAttribute]public AlgorithmCore.GraphBoundsData LayoutOptions
        {
            get
            {
                // Although marked NullableAttribute, the getter itself never returns null, because
                // a null field is replaced with a new GraphBoundsData. Only the field, which
                // ApplyLayout reads directly, can still be null.
                return layoutOptions ?? (layoutOptions = new AlgorithmCore.GraphBoundsData());
            }
            set
            {
                layoutOptions = value;
            }
        }

        [GraphCore.NotNullAttribute]public GridPlacement NestedSerializer
        {
            get
            {
                // As with NodeDataMap, just reading NestedSerializer creates a GridPlacement. The
                // null check in ApplyLayout then passes, and the nested layout step runs with
                // default settings.
                return nestedSerializer ?? (nestedSerializer = new GridPlacement());
            }
            set
            {
                nestedSerializer = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> EdgeRoutes
        {
            get
            {
                return edgeRoutes ?? (edgeRoutes = new DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement>());
            }
            set
            {
                edgeRoutes = value;
            }
        }

        /// <summary>
        /// Pushes every binding to the adapter in a fixed sequence: identifiers, selection, the
        /// per-item maps, the registry, graph settings, and finally the nested GridPlacement.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            // Both identifier bindings go through ApplyDefaultedMapping, which also receives the
            // key that serves as each binding's default ValueSource.
            ApplyDefaultedMapping(adapter, AlgorithmCore.NodeKeys.EdgeIdKey, nodeTable);
            ApplyDefaultedMapping(adapter, AlgorithmCore.NodeKeys.NodeIdKey, graphNodeTable);
            // The label filter uses ApplyObjectMapping rather than ApplyNodeMapping.
            ApplyObjectMapping(adapter, AlgorithmCore.LabelSelectionKeys.SelectedKey, groupEntries);
            // ApplyNodeMapping is used here for maps keyed by GraphCore.IEdge, GraphCore.ILabel
            // and zaldaNia.Graph.INode alike.
            ApplyNodeMapping(adapter, AlgorithmCore.RoutingKeys.EdgeStyleKey, nodeStyleMap);
            ApplyNodeMapping(adapter, AlgorithmCore.RoutingKeys.LabelSpacingKey, edgeWeights);
            // NodeDataRecord.DataKey is also the key NodeOrderingMapping uses for nodePositions
            // and NodeLayoutMapping uses for nodeAnchorPoints.
            ApplyNodeMapping(adapter, AlgorithmCore.NodeDataRecord.DataKey, nodeLocations);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.OffsetKey, nodeOffsets);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.SizeKey, nodeSizes);
            ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.EdgeListKey, nodeEdgeLists);
            ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.GroupListKey, nodeGroupLists);
            ApplyNodeMapping(adapter, AlgorithmCore.LabelData.ConfigKey, nodeLabelConfigs);
            // The object-valued maps are applied as tags, annotations, values, metadata. This is
            // not their declaration order, so check the key, not the position, when editing.
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.TagKey, nodeTags);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.AnnotationKey, nodeAnnotations);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.ValueKey, nodeValues);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.MetadataKey, nodeMetadata);
            // This key is defined on LayoutGraphAdapter itself, not in AlgorithmCore.
            // NodeOrderingMapping and NodeLayoutMapping use the same key for their label placement
            // maps.
            ApplyNodeMapping(adapter, LayoutGraphAdapter.EdgeLabelPlacementKey, edgeRoutes);
            // A guard is needed because the registry's own method is called. It is non-null only
            // after NodeDataMap was read or assigned.
            if (nodeDataMap != null)
            {
                // Passes null as the third argument, and targets RoutingKeys.EdgeStyleRegistryKey
                // rather than the EdgeStyleKey used for nodeStyleMap.
                nodeDataMap.CollectValues(adapter, scope, null, AlgorithmCore.RoutingKeys.EdgeStyleRegistryKey);
            }
            // The field is passed, not LayoutOptions, so unset settings arrive as null instead of
            // a default GraphBoundsData.
            ApplySettings(adapter, AlgorithmCore.GraphBoundsData.SettingsKey, layoutOptions);
            // Runs last and shares the caller's adapter, scope and layoutData, so the nested
            // object's bindings are applied after all of this object's.
            if (nestedSerializer != null)
            {
                nestedSerializer.ApplyLayout(adapter, scope, layoutData);
            }
        }
    }

    /// <summary>
    /// Three per-node maps whose values are Nullable, so a node can hold an explicit null. They are
    /// sent under OptionalKeys.WidthKey, StateKey and FlagKey.
    /// </summary>
    public class NodeOptionalMapping : LayoutBindingBase
    {
        /// <summary>
        /// Nullable&lt;double&gt; values sent under OptionalKeys.WidthKey.
        /// </summary>
        private DataMap<zaldaNia.Graph.INode, System.Nullable<double>> nodeOptionalWidths;

        private DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalState>> nodeOptionalStates;

        private DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalFlag>> nodeOptionalFlags;

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, System.Nullable<double>> NodeOptionalWidths
        {
            get
            {
                return nodeOptionalWidths ?? (nodeOptionalWidths = new DataMap<zaldaNia.Graph.INode, System.Nullable<double>>());
            }
            set
            {
                nodeOptionalWidths = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalState>> NodeOptionalStates
        {
            get
            {
                return nodeOptionalStates ?? (nodeOptionalStates = new DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalState>>());
            }
            set
            {
                nodeOptionalStates = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalFlag>> NodeOptionalFlags
        {
            get
            {
                return nodeOptionalFlags ?? (nodeOptionalFlags = new DataMap<zaldaNia.Graph.INode, System.Nullable<AlgorithmCore.OptionalFlag>>());
            }
            set
            {
                nodeOptionalFlags = value;
            }
        }

        /// <summary>
        /// Makes only three ApplyNodeMapping calls and uses neither scope nor layoutData.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            ApplyNodeMapping(adapter, AlgorithmCore.OptionalKeys.WidthKey, nodeOptionalWidths);
            ApplyNodeMapping(adapter, AlgorithmCore.OptionalKeys.StateKey, nodeOptionalStates);
            ApplyNodeMapping(adapter, AlgorithmCore.OptionalKeys.FlagKey, nodeOptionalFlags);
        }
    }

    /// <summary>
    /// Configures ordering: a group filter, position records, an order selector evaluated over the
    /// adapted graph's nodes, graph settings, label placements, an optional single comparer and a
    /// per-node object map.
    /// </summary>
    public class NodeOrderingMapping : LayoutBindingBase
    {
        /// <summary>
        /// Filter sent to ApplyObjectMapping under OrderingKeys.GroupKey.
        /// </summary>
        private ItemFilter<zaldaNia.Graph.INode> nodeGroups;

        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> nodePositions;

        private AlgorithmCore.GraphBoundsData layoutOptions;

        /// <summary>
        /// Selector applied under OrderingKeys.OrderKey against all nodes of adapter.AdaptedGraph.
        /// </summary>
        private ItemSelector<zaldaNia.Graph.INode> nodeOrder;

        private DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> edgeRoutes;

        /// <summary>
        /// A single comparison with no lazy default. It stays null until assigned, and ApplyLayout
        /// skips the whole comparer step while it is null.
        /// </summary>
        private System.Comparison<GraphCore.IEdge> nodeComparer;

        private DataMap<zaldaNia.Graph.INode, object> nodeData;

        [GraphCore.NotNullAttribute]public ItemFilter<zaldaNia.Graph.INode> NodeGroups
        {
            get
            {
                return nodeGroups ?? (nodeGroups = new ItemFilter<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeGroups = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> NodePositions
        {
            get
            {
                return nodePositions ?? (nodePositions = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>());
            }
            set
            {
                nodePositions = value;
            }
        }

        [GraphCore.NullableAttribute]public AlgorithmCore.GraphBoundsData LayoutOptions
        {
            get
            {
                return layoutOptions ?? (layoutOptions = new AlgorithmCore.GraphBoundsData());
            }
            set
            {
                layoutOptions = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemSelector<zaldaNia.Graph.INode> NodeOrder
        {
            get
            {
                return nodeOrder ?? (nodeOrder = new ItemSelector<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeOrder = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> EdgeRoutes
        {
            get
            {
                return edgeRoutes ?? (edgeRoutes = new DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement>());
            }
            set
            {
                edgeRoutes = value;
            }
        }

        [GraphCore.NullableAttribute]public System.Comparison<GraphCore.IEdge> NodeComparer
        {
            get
            {
                // Returns the field directly, so unlike the other getters this one can return
                // null.
                return nodeComparer;
            }
            set
            {
                nodeComparer = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, object> NodeData
        {
            get
            {
                return nodeData ?? (nodeData = new DataMap<zaldaNia.Graph.INode, object>());
            }
            set
            {
                nodeData = value;
            }
        }

        /// <summary>
        /// The comparer step is conditional. Every other binding is passed through even when its
        /// field is null.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            ApplyObjectMapping(adapter, AlgorithmCore.OrderingKeys.GroupKey, nodeGroups);
            ApplyNodeMapping(adapter, AlgorithmCore.NodeDataRecord.DataKey, nodePositions);
            // The candidate items passed along are adapter.AdaptedGraph.GetNodes(), the nodes of
            // the adapted graph.
            ApplyFilteredSelection(adapter, AlgorithmCore.OrderingKeys.OrderKey, nodeOrder, adapter.AdaptedGraph.GetNodes());
            ApplySettings(adapter, AlgorithmCore.GraphBoundsData.SettingsKey, layoutOptions);
            ApplyNodeMapping(adapter, LayoutGraphAdapter.EdgeLabelPlacementKey, edgeRoutes);
            // The property and the field are the same here because this getter creates nothing.
            if (NodeComparer != null)
            {
                // Wraps the single comparison in a new DataMap built through its constructor on
                // every call. It is sent under OrderingKeys.ComparerKey with a callback that
                // translates layout items back to GraphCore.IEdge.
                ApplyComparers(adapter, AlgorithmCore.OrderingKeys.ComparerKey, new DataMap<zaldaNia.Graph.INode, System.Comparison<GraphCore.IEdge>>(NodeComparer), delegate(object item)
                {
                    // The "as" cast yields null for any item that is not a
                    // zaldaNia.Algorithms.Edge, and the result is then cast to GraphCore.IEdge. If
                    // GetOriginalItem returns an object of another type, that cast throws
                    // InvalidCastException.
                    return (GraphCore.IEdge)layoutData.GetOriginalItem(item as zaldaNia.Algorithms.Edge);
                });
            }
            // Sent under NodeKeys.NodeDataKey, the same key NodeLayoutMapping uses for nodeHints.
            ApplyNodeMapping(adapter, AlgorithmCore.NodeKeys.NodeDataKey, nodeData);
        }
    }

    /// <summary>
    /// The largest per-node layering configuration: segment and bend info, rank selection, per-node
    /// edge comparers, data records, hints, two edge style maps, three node filters, levels,
    /// settings, label placements, a bound lookup map and item indices.
    /// </summary>
    public class NodeLayoutMapping : LayoutBindingBase
    {
        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.SegmentInfo> nodeSegments;

        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.BendInfo> nodeBends;

        /// <summary>
        /// Per-node comparisons of GraphCore.IEdge. Unlike NodeOrderingMapping's single comparer,
        /// this map is passed to ApplyComparers without a null check.
        /// </summary>
        private DataMap<zaldaNia.Graph.INode, System.Comparison<GraphCore.IEdge>> nodeSorters;

        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> nodeAnchorPoints;

        private DataMap<zaldaNia.Graph.INode, object> nodeHints;

        /// <summary>
        /// Sent under EdgeKeyTable.OffsetKey, the key GraphDataMapping uses for nodeOffsets.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeLineStyles;

        /// <summary>
        /// Sent under EdgeKeyTable.SizeKey, the key GraphDataMapping uses for nodeSizes.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeFillStyles;

        /// <summary>
        /// One of three node filters. They go to NodeSelectionKeys.SelectedKey,
        /// FocusKeys.FocusedKey and HighlightKeys.HighlightedKey respectively.
        /// </summary>
        private ItemFilter<zaldaNia.Graph.INode> nodeSelections;

        private ItemFilter<zaldaNia.Graph.INode> nodeFocuses;

        private ItemFilter<zaldaNia.Graph.INode> nodeHighlights;

        /// <summary>
        /// Integer per node, sent under LevelKeys.LevelKey.
        /// </summary>
        private DataMap<zaldaNia.Graph.INode, int> nodeLevels;

        private AlgorithmCore.GraphBoundsData layoutSettings;

        private ItemSelector<zaldaNia.Graph.INode> nodeRanks;

        private DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> edgeLayouts;

        /// <summary>
        /// No lazy default: null until assigned, and passed as is to ApplyBoundMapping under
        /// LookupKeys.LookupKey.
        /// </summary>
        private GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, object> nodeLookup;

        /// <summary>
        /// Integers keyed by GraphCore.IEdge, sent last under LayeringKeys.IndexKey.
        /// </summary>
        private DataMap<GraphCore.IEdge, int> itemIndices;

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.SegmentInfo> NodeSegments
        {
            get
            {
                return nodeSegments ?? (nodeSegments = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.SegmentInfo>());
            }
            set
            {
                nodeSegments = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.BendInfo> NodeBends
        {
            get
            {
                return nodeBends ?? (nodeBends = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.BendInfo>());
            }
            set
            {
                nodeBends = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, System.Comparison<GraphCore.IEdge>> NodeSorters
        {
            get
            {
                return nodeSorters ?? (nodeSorters = new DataMap<zaldaNia.Graph.INode, System.Comparison<GraphCore.IEdge>>());
            }
            set
            {
                nodeSorters = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord> NodeAnchorPoints
        {
            get
            {
                return nodeAnchorPoints ?? (nodeAnchorPoints = new DataMap<zaldaNia.Graph.INode, AlgorithmCore.NodeDataRecord>());
            }
            set
            {
                nodeAnchorPoints = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, object> NodeHints
        {
            get
            {
                return nodeHints ?? (nodeHints = new DataMap<zaldaNia.Graph.INode, object>());
            }
            set
            {
                nodeHints = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeLineStyles
        {
            get
            {
                return nodeLineStyles ?? (nodeLineStyles = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
            }
            set
            {
                nodeLineStyles = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeFillStyles
        {
            get
            {
                return nodeFillStyles ?? (nodeFillStyles = new DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle>());
            }
            set
            {
                nodeFillStyles = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemFilter<zaldaNia.Graph.INode> NodeSelections
        {
            get
            {
                return nodeSelections ?? (nodeSelections = new ItemFilter<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeSelections = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemFilter<zaldaNia.Graph.INode> NodeFocuses
        {
            get
            {
                return nodeFocuses ?? (nodeFocuses = new ItemFilter<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeFocuses = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemFilter<zaldaNia.Graph.INode> NodeHighlights
        {
            get
            {
                return nodeHighlights ?? (nodeHighlights = new ItemFilter<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeHighlights = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, int> NodeLevels
        {
            get
            {
                return nodeLevels ?? (nodeLevels = new DataMap<zaldaNia.Graph.INode, int>());
            }
            set
            {
                nodeLevels = value;
            }
        }

        [GraphCore.NullableAttribute]public AlgorithmCore.GraphBoundsData LayoutSettings
        {
            get
            {
                return layoutSettings ?? (layoutSettings = new AlgorithmCore.GraphBoundsData());
            }
            set
            {
                layoutSettings = value;
            }
        }

        [GraphCore.NotNullAttribute]public ItemSelector<zaldaNia.Graph.INode> NodeRanks
        {
            get
            {
                return nodeRanks ?? (nodeRanks = new ItemSelector<zaldaNia.Graph.INode>());
            }
            set
            {
                nodeRanks = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> EdgeLayouts
        {
            get
            {
                return edgeLayouts ?? (edgeLayouts = new DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement>());
            }
            set
            {
                edgeLayouts = value;
            }
        }

        [GraphCore.NullableAttribute]public GraphCore.EdgeBoundMap<zaldaNia.Graph.INode, object> NodeLookup
        {
            get
            {
                // Like NodeComparer, this getter creates nothing and can return null.
                return nodeLookup;
            }
            set
            {
                nodeLookup = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, int> ItemIndices
        {
            get
            {
                return itemIndices ?? (itemIndices = new DataMap<GraphCore.IEdge, int>());
            }
            set
            {
                itemIndices = value;
            }
        }

        /// <summary>
        /// Applies segments, bends, ranks and comparers first, then data, styles, filters, levels,
        /// settings, label placements, the lookup map and indices.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            ApplyNodeMapping(adapter, AlgorithmCore.LayeringKeys.SegmentKey, nodeSegments);
            ApplyNodeMapping(adapter, AlgorithmCore.LayeringKeys.BendKey, nodeBends);
            // Ranks are chosen from adapter.AdaptedGraph.GetNodes(), the same candidate set
            // NodeOrderingMapping uses for its order selector.
            ApplyFilteredSelection(adapter, AlgorithmCore.LayeringKeys.RankKey, nodeRanks, adapter.AdaptedGraph.GetNodes());
            // Called even when nodeSorters is null. The callback captures layoutData, so item
            // translation uses the layout data of this run.
            ApplyComparers(adapter, AlgorithmCore.LayeringKeys.SorterKey, nodeSorters, delegate(object item)
            {
                // Maps a layout-side item back to its GraphCore.IEdge through
                // layoutData.GetOriginalItem, with the same as-then-cast pattern as
                // NodeOrderingMapping.
                return (GraphCore.IEdge)layoutData.GetOriginalItem(item as zaldaNia.Algorithms.Edge);
            });
            ApplyNodeMapping(adapter, AlgorithmCore.NodeDataRecord.DataKey, nodeAnchorPoints);
            ApplyNodeMapping(adapter, AlgorithmCore.NodeKeys.NodeDataKey, nodeHints);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.OffsetKey, nodeLineStyles);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.SizeKey, nodeFillStyles);
            ApplyObjectMapping(adapter, AlgorithmCore.NodeSelectionKeys.SelectedKey, nodeSelections);
            ApplyObjectMapping(adapter, AlgorithmCore.FocusKeys.FocusedKey, nodeFocuses);
            ApplyObjectMapping(adapter, AlgorithmCore.HighlightKeys.HighlightedKey, nodeHighlights);
            ApplyNodeMapping(adapter, AlgorithmCore.LevelKeys.LevelKey, nodeLevels);
            ApplySettings(adapter, AlgorithmCore.GraphBoundsData.SettingsKey, layoutSettings);
            ApplyNodeMapping(adapter, LayoutGraphAdapter.EdgeLabelPlacementKey, edgeLayouts);
            // The only ApplyBoundMapping call in this file, used because nodeLookup is an
            // EdgeBoundMap rather than a DataMap.
            ApplyBoundMapping(adapter, AlgorithmCore.LookupKeys.LookupKey, nodeLookup);
            ApplyNodeMapping(adapter, AlgorithmCore.LayeringKeys.IndexKey, itemIndices);
        }
    }

    /// <summary>
    /// Pairs per-node radii, sent under RadiusKeys.RadiusKey, with graph settings sent under
    /// GraphBoundsData.SettingsKey.
    /// </summary>
    public class NodeRadiusMapping : LayoutBindingBase
    {
        private DataMap<zaldaNia.Graph.INode, double> nodeRadii;

        private AlgorithmCore.GraphBoundsData defaultOptions;

        [GraphCore.NotNullAttribute]public DataMap<zaldaNia.Graph.INode, double> NodeRadii
        {
            get
            {
                return nodeRadii ?? (nodeRadii = new DataMap<zaldaNia.Graph.INode, double>());
            }
            set
            {
                nodeRadii = value;
            }
        }

        [GraphCore.NullableAttribute]public AlgorithmCore.GraphBoundsData DefaultOptions
        {
            get
            {
                // Never returns null from the getter. ApplyLayout still passes the field, which is
                // null until read or assigned.
                return defaultOptions ?? (defaultOptions = new AlgorithmCore.GraphBoundsData());
            }
            set
            {
                defaultOptions = value;
            }
        }

        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            ApplyNodeMapping(adapter, AlgorithmCore.RadiusKeys.RadiusKey, nodeRadii);
            ApplySettings(adapter, AlgorithmCore.GraphBoundsData.SettingsKey, defaultOptions);
        }
    }

    /// <summary>
    /// Pairs an edge filter sent under ItemGroupKeys.GroupKey with per-edge BendData sent under
    /// EdgeKeys.BendDataKey.
    /// </summary>
    public class ItemGroupMapping : LayoutBindingBase
    {
        private ItemFilter<GraphCore.IEdge> itemGroups;

        /// <summary>
        /// Values are BendData even though the member is named for labels. They are sent under
        /// EdgeKeys.BendDataKey.
        /// </summary>
        private DataMap<GraphCore.IEdge, AlgorithmCore.BendData> itemLabels;

        [GraphCore.NotNullAttribute]public ItemFilter<GraphCore.IEdge> ItemGroups
        {
            get
            {
                return itemGroups ?? (itemGroups = new ItemFilter<GraphCore.IEdge>());
            }
            set
            {
                itemGroups = value;
            }
        }

        [GraphCore.NotNullAttribute]public DataMap<GraphCore.IEdge, AlgorithmCore.BendData> ItemLabels
        {
            get
            {
                return itemLabels ?? (itemLabels = new DataMap<GraphCore.IEdge, AlgorithmCore.BendData>());
            }
            set
            {
                itemLabels = value;
            }
        }

        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData)
        {
            ApplyObjectMapping(adapter, AlgorithmCore.ItemGroupKeys.GroupKey, itemGroups);
            ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeys.BendDataKey, itemLabels);
        }
    }

    public static class GraphExtensions
    {
        /// <summary>
        /// Builds a new GraphSelection around the given graph on each call. Nothing is cached, so
        /// two calls return two distinct wrappers.
        /// </summary>
        [GraphCore.NotNullAttribute]public static GraphSelection CreateWrapper([GraphCore.NotNullAttribute]this GraphCore.IGraph graph)
        {
            return new GraphSelection(graph);
        }
    }
}
