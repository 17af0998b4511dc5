/*
 * A set of binding classes collects filters, per-item maps and settings for a layout run and hands
 * them to a layout graph adapter under fixed keys from AlgorithmCore. Each class overrides
 * ApplyLayout, which receives the adapter, a scope and layout data, and passes its values on
 * through the static Apply helpers of LayoutBindingBase. Most of these overrides use only the
 * adapter. The public getters create an empty instance on first read. ApplyLayout reads the
 * backing fields instead, so a property that was never read or set is passed on as null.
 * PortBindingMapper differs from the others: it builds a selection over the adapted graph and
 * writes that selection under its two keys.
 */
namespace GraphLayout
{
    /// <summary>
    /// Sends two item filters, the bounds settings and an optional extra set of edges to the
    /// adapter, in that order.
    /// </summary>
    public class NodeDataMapper : LayoutBindingBase {
        private ItemFilter<GraphCore.IEdge> nodeItems;
        private ItemFilter<GraphCore.IEdge> edgeItems;
        private AlgorithmCore.GraphBoundsData options;
        private System.Collections.Generic.ICollection<GraphCore.IEdge> extraItems;
        [GraphCore.NotNull]
        public ItemFilter<GraphCore.IEdge> NodeItems { get => nodeItems ?? (nodeItems = new()); set => nodeItems = value; }
        [GraphCore.NotNull]
        public ItemFilter<GraphCore.IEdge> EdgeItems { get => edgeItems ?? (edgeItems = new()); set => edgeItems = value; }
        /// <summary>
        /// The getter creates a default GraphBoundsData on first read. ApplySettings gets the field
        /// itself, so Options stays null there unless it was read or assigned.
        /// </summary>
        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Options { get => options ?? (options = new()); set => options = value; }
        [GraphCore.Nullable]
        public System.Collections.Generic.ICollection<GraphCore.IEdge> ExtraItems { get => extraItems; set => extraItems = value; }
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyObjectMapping(adapter, AlgorithmCore.ItemKeys.NodeItemsKey, nodeItems);
            LayoutBindingBase.ApplyObjectMapping(adapter, AlgorithmCore.ItemKeys.EdgeItemsKey, edgeItems);
            LayoutBindingBase.ApplySettings(adapter, AlgorithmCore.GraphBoundsData.DataKey, options);
            // Each run wraps the collection in a new MembershipMap, so changes made to ExtraItems
            // between runs show up in the next run.
            if (ExtraItems is not null) {
                LayoutBindingBase.ApplyMembershipMapping(adapter, AlgorithmCore.ItemKeys.ExtraItemsKey, new LayoutBindingBase.MembershipMap<GraphCore.IEdge>(ExtraItems));
            }
        }
    }

    /// <summary>
    /// Writes two style maps and two connection-collection maps, all keyed by IEdge, under the
    /// EdgeKeyTable style keys and the ConnectionRef connection keys.
    /// </summary>
    public class EdgeDataMapper : LayoutBindingBase {
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeStyles;
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> edgeStyles;
        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> nodeConnections;
        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> edgeConnections;
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeStyles { get => nodeStyles ?? (nodeStyles = new()); set => nodeStyles = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> EdgeStyles { get => edgeStyles ?? (edgeStyles = new()); set => edgeStyles = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> NodeConnections { get => nodeConnections ?? (nodeConnections = new()); set => nodeConnections = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> EdgeConnections { get => edgeConnections ?? (edgeConnections = new()); set => edgeConnections = value; }
        /// <summary>
        /// Every map is applied through ApplyNodeMapping, each under its own key. A map field that
        /// is still null is passed as it stands.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.NodeStyleKey, nodeStyles);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.EdgeStyleKey, edgeStyles);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.NodeConnectionsKey, nodeConnections);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.EdgeConnectionsKey, edgeConnections);
        }
    }

    /// <summary>
    /// Pairs a node filter with per-node sizes, converting each size into the layout's own size
    /// type before it reaches the adapter.
    /// </summary>
    public class NodeSizeMapper : LayoutBindingBase {
        private ItemFilter<zaldaNia.Graph.INode> nodes;
        private DataMap<zaldaNia.Graph.INode, GraphCore.ISize> sizes;
        [GraphCore.NotNull]
        public ItemFilter<zaldaNia.Graph.INode> Nodes { get => nodes ?? (nodes = new()); set => nodes = value; }
        [GraphCore.NotNull]
        public DataMap<zaldaNia.Graph.INode, GraphCore.ISize> Sizes { get => sizes ?? (sizes = new()); set => sizes = value; }
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyObjectMapping(adapter, AlgorithmCore.SizeKeys.NodesKey, nodes);
            // ApplyMappedValues gets ToLayoutSize as the converter, so the adapter receives
            // LayoutSize values rather than ISize objects.
            LayoutBindingBase.ApplyMappedValues(adapter, AlgorithmCore.SizeKeys.SizesKey, sizes, ToLayoutSize);
        }
        /// <summary>
        /// A null size becomes the default LayoutSize. Any other size is copied field by field, so
        /// an ISize of width 40 and height 20 yields new LayoutSize(40, 20).
        /// </summary>
        private static AlgorithmCore.LayoutSize ToLayoutSize(GraphCore.ISize size) => size is null ? default : new(size.Width, size.Height);
    }

    /// <summary>
    /// Covers the same four style and connection keys as EdgeDataMapper and adds a label map plus
    /// two object-valued maps. The label map is keyed by INode while every other map here is keyed
    /// by IEdge.
    /// </summary>
    public class ElementDataMapper : LayoutBindingBase {
        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> nodeConnectionsMap;
        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> edgeConnectionsMap;
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeStyleMap;
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> edgeStyleMap;
        private DataMap<zaldaNia.Graph.INode, AlgorithmCore.LabelData> labelMap;
        private DataMap<GraphCore.IEdge, object> nodeValues;
        private DataMap<GraphCore.IEdge, object> edgeValues;
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> NodeConnectionsMap { get => nodeConnectionsMap ?? (nodeConnectionsMap = new()); set => nodeConnectionsMap = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> EdgeConnectionsMap { get => edgeConnectionsMap ?? (edgeConnectionsMap = new()); set => edgeConnectionsMap = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeStyleMap { get => nodeStyleMap ?? (nodeStyleMap = new()); set => nodeStyleMap = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> EdgeStyleMap { get => edgeStyleMap ?? (edgeStyleMap = new()); set => edgeStyleMap = value; }
        [GraphCore.NotNull]
        public DataMap<zaldaNia.Graph.INode, AlgorithmCore.LabelData> LabelMap { get => labelMap ?? (labelMap = new()); set => labelMap = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> NodeValues { get => nodeValues ?? (nodeValues = new()); set => nodeValues = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> EdgeValues { get => edgeValues ?? (edgeValues = new()); set => edgeValues = value; }
        /// <summary>
        /// Seven ApplyNodeMapping calls, one per map, each under a distinct key; their order is
        /// styles, connections, labels, then values.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.NodeStyleKey, nodeStyleMap);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.EdgeStyleKey, edgeStyleMap);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.NodeConnectionsKey, nodeConnectionsMap);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.ConnectionRef.EdgeConnectionsKey, edgeConnectionsMap);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.LabelData.LabelKey, labelMap);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.NodeValueKey, nodeValues);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.EdgeValueKey, edgeValues);
        }
    }

    /// <summary>
    /// Combines a group item filter with style and value maps. Its values go to the group-specific
    /// value keys, not to the plain value keys used by ElementDataMapper.
    /// </summary>
    public class GroupDataMapper : LayoutBindingBase {
        private ItemFilter<GraphCore.IEdge> groupItems;
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> nodeStyles;
        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> edgeStyles;
        private DataMap<GraphCore.IEdge, object> nodeValues;
        private DataMap<GraphCore.IEdge, object> edgeValues;
        [GraphCore.NotNull]
        public ItemFilter<GraphCore.IEdge> GroupItems { get => groupItems ?? (groupItems = new()); set => groupItems = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> NodeStyles { get => nodeStyles ?? (nodeStyles = new()); set => nodeStyles = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> EdgeStyles { get => edgeStyles ?? (edgeStyles = new()); set => edgeStyles = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> NodeValues { get => nodeValues ?? (nodeValues = new()); set => nodeValues = value; }
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> EdgeValues { get => edgeValues ?? (edgeValues = new()); set => edgeValues = value; }
        /// <summary>
        /// The group filter is applied first, followed by the four maps through ApplyNodeMapping.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyObjectMapping(adapter, AlgorithmCore.GroupKeys.GroupItemsKey, groupItems);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.NodeStyleKey, nodeStyles);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.EdgeStyleKey, edgeStyles);
            // GroupNodeValueKey and GroupEdgeValueKey are used here, so these values do not share
            // keys with ElementDataMapper's NodeValues and EdgeValues.
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.GroupNodeValueKey, nodeValues);
            LayoutBindingBase.ApplyNodeMapping(adapter, AlgorithmCore.EdgeKeyTable.GroupEdgeValueKey, edgeValues);
        }
    }

    /// <summary>
    /// Holds a single edge filter and applies it under CollectionKeys.ItemsKey.
    /// </summary>
    public class NodeCollectionMapper : LayoutBindingBase {
        private ItemFilter<GraphCore.IEdge> items;
        /// <summary>
        /// This property is marked with the List attribute rather than NotNull, but its getter
        /// still creates an empty filter on first read.
        /// </summary>
        [AlgorithmCore.List]
        public ItemFilter<GraphCore.IEdge> Items { get => items ?? (items = new()); set => items = value; }
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            LayoutBindingBase.ApplyObjectMapping(adapter, AlgorithmCore.CollectionKeys.ItemsKey, items);
        }
    }

    /// <summary>
    /// Resolves node and edge selections against the adapted graph and publishes each one under its
    /// selection key.
    /// </summary>
    public class PortBindingMapper : LayoutBindingBase {
        private SelectedItemBinding<zaldaNia.Graph.INode> nodeBinding;
        private SelectedItemBinding<GraphCore.IEdge> edgeBinding;
        [GraphCore.NotNull]
        public SelectedItemBinding<zaldaNia.Graph.INode> NodeBinding { get => nodeBinding ?? (nodeBinding = new() { ValueSource = AlgorithmCore.NodeKeys.SelectionKey }); set => nodeBinding = value; }
        [GraphCore.NotNull]
        public SelectedItemBinding<GraphCore.IEdge> EdgeBinding { get => edgeBinding ?? (edgeBinding = new() { ValueSource = AlgorithmCore.DataKeys2.SelectionKey }); set => edgeBinding = value; }
        internal override void ApplyLayout(LayoutGraphAdapter adapter, AlgorithmCore.ArchiveScope scope, AlgorithmCore.GraphLayoutData layoutData) {
            // The selection is built from the adapted graph and the raw fields, so a binding that
            // was never read or set reaches ElementSelection as null.
            ElementSelection selection = new(adapter.AdaptedGraph, nodeBinding, edgeBinding);
            // A new binding is created for each run. It copies the ValueSource through a
            // null-conditional access, so a null nodeBinding gives a null ValueSource, and it
            // takes the resolved selection.Nodes as its Source.
            SelectedItemBinding<zaldaNia.Graph.INode> nodeSelection = new() { ValueSource = nodeBinding?.ValueSource, Source = selection.Nodes };
            // Same as for nodes: the new edge binding pairs the original ValueSource with the
            // edges that ElementSelection resolved.
            SelectedItemBinding<GraphCore.IEdge> edgeSelection = new() { ValueSource = edgeBinding?.ValueSource, Source = selection.Edges };
            // Both selections go through ApplyDefaultedMapping rather than the mapping helpers
            // used in the other classes, node selection first, then edges.
            LayoutBindingBase.ApplyDefaultedMapping(adapter, AlgorithmCore.NodeKeys.SelectionKey, nodeSelection);
            LayoutBindingBase.ApplyDefaultedMapping(adapter, AlgorithmCore.DataKeys2.SelectionKey, edgeSelection);
        }
    }
}
