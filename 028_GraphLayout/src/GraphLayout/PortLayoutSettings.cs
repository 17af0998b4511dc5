/*
 * Gathers port layout input (three item filters, tag and style maps for port nodes and edges,
 * bounds settings and an optional nested grid placement) and writes it to the adapter in
 * ApplyLayout. Every property builds an empty container on first read and never returns null;
 * ApplyLayout instead uses the backing fields, so untouched containers reach the adapter as null.
 * The nested GridPlacement runs last, on the same adapter, so its data is added after everything
 * this object writes.
 */
using System.Collections.Generic;
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class PortLayoutSettings : LayoutBindingBase
    {
        [NotNull]
        public ItemFilter<INode> PortNodes
        {
            get { return portNodes ?? (portNodes = new ItemFilter<INode>()); }
            set { portNodes = value; }
        }

        private ItemFilter<INode> portNodes;

        /// <summary>
        /// Filters edges, not nodes; ApplyLayout writes it under PortLayout.SourceNodesKey, and
        /// TargetNodes likewise under TargetNodesKey.
        /// </summary>
        [NotNull]
        public ItemFilter<IEdge> SourceNodes
        {
            get { return sourceNodes ?? (sourceNodes = new ItemFilter<IEdge>()); }
            set { sourceNodes = value; }
        }

        private ItemFilter<IEdge> sourceNodes;

        [NotNull]
        public ItemFilter<IEdge> TargetNodes
        {
            get { return targetNodes ?? (targetNodes = new ItemFilter<IEdge>()); }
            set { targetNodes = value; }
        }

        private ItemFilter<IEdge> targetNodes;

        [NotNull]
        public DataMap<INode, object> PortTags
        {
            get { return portTags ?? (portTags = new DataMap<INode, object>()); }
            set { portTags = value; }
        }

        private DataMap<INode, object> portTags;

        [NotNull]
        public DataMap<INode, NodeDataRecord> PortStyles
        {
            get { return portStyles ?? (portStyles = new DataMap<INode, NodeDataRecord>()); }
            set { portStyles = value; }
        }

        private DataMap<INode, NodeDataRecord> portStyles;

        [NotNull]
        public DataMap<IEdge, ElementStyle> EdgeStyles
        {
            get { return edgeStyles ?? (edgeStyles = new DataMap<IEdge, ElementStyle>()); }
            set { edgeStyles = value; }
        }

        private DataMap<IEdge, ElementStyle> edgeStyles;

        [NotNull]
        public DataMap<IEdge, ElementStyle> EdgeLabelStyles
        {
            get { return edgeLabelStyles ?? (edgeLabelStyles = new DataMap<IEdge, ElementStyle>()); }
            set { edgeLabelStyles = value; }
        }

        private DataMap<IEdge, ElementStyle> edgeLabelStyles;

        /// <summary>
        /// Keyed by edge, each entry is a collection of ConnectionRef; ApplyLayout writes this map
        /// under ConnectionRef.SourceKey, while LabelTags goes under ConnectionRef.TargetKey.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, ICollection<ConnectionRef>> EdgeTags
        {
            get { return edgeTags ?? (edgeTags = new DataMap<IEdge, ICollection<ConnectionRef>>()); }
            set { edgeTags = value; }
        }

        private DataMap<IEdge, ICollection<ConnectionRef>> edgeTags;

        [NotNull]
        public DataMap<IEdge, ICollection<ConnectionRef>> LabelTags
        {
            get { return labelTags ?? (labelTags = new DataMap<IEdge, ICollection<ConnectionRef>>()); }
            set { labelTags = value; }
        }

        private DataMap<IEdge, ICollection<ConnectionRef>> labelTags;

        /// <summary>
        /// The getter never yields null: a null assignment is replaced by a fresh GraphBoundsData
        /// on the next read.
        /// </summary>
        [Nullable]
        public GraphBoundsData Config
        {
            get { return config ?? (config = new GraphBoundsData()); }
            set { config = value; }
        }

        private GraphBoundsData config;

        [NotNull]
        public GridPlacement Child
        {
            get { return child ?? (child = new GridPlacement()); }
            set { child = value; }
        }

        private GridPlacement child;

        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyObjectMapping<INode>(adapter, PortLayout.PortNodesKey, portNodes);
            ApplyObjectMapping<IEdge>(adapter, PortLayout.SourceNodesKey, sourceNodes);
            ApplyObjectMapping<IEdge>(adapter, PortLayout.TargetNodesKey, targetNodes);
            // The tag key is cast to TypedKey<object> to match the object-valued map passed with
            // it.
            ApplyNodeMapping<INode, object>(adapter, (TypedKey<object>)PortLayout.PortTagsKey, portTags);
            // Port styles share NodeDataRecord.DataKey with the node style maps of the other
            // settings classes in this namespace.
            ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, portStyles);
            ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeStyleKey, edgeStyles);
            ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeLabelStyleKey, edgeLabelStyles);
            ApplyNodeMapping<IEdge, ICollection<ConnectionRef>>(adapter, ConnectionRef.SourceKey, edgeTags);
            ApplyNodeMapping<IEdge, ICollection<ConnectionRef>>(adapter, ConnectionRef.TargetKey, labelTags);
            ApplySettings<GraphBoundsData>(adapter, GraphBoundsData.DataKey, config);

            // Only a child that was created by reading Child or assigned through its setter is
            // applied; it receives the same adapter, scope and layoutData.
            if (child != null)
            {
                child.ApplyLayout(adapter, scope, layoutData);
            }
        }
    }
}
