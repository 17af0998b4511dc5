/*
 * Passes group membership, node tags, node styles and bounds settings to the adapter, then lets a
 * nested GridPlacement add its own data to the same adapter. Properties that were never read or
 * set leave their fields null, and those nulls are what ApplyLayout passes on.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class GroupLayoutSettings : LayoutBindingBase
    {
        [NotNull]
        public ItemFilter<INode> GroupNodes
        {
            get { return groupNodes ?? (groupNodes = new ItemFilter<INode>()); }
            set { groupNodes = value; }
        }

        private ItemFilter<INode> groupNodes;

        [NotNull]
        public DataMap<INode, object> NodeTags
        {
            get { return nodeTags ?? (nodeTags = new DataMap<INode, object>()); }
            set { nodeTags = value; }
        }

        private DataMap<INode, object> nodeTags;

        [NotNull]
        public DataMap<INode, NodeDataRecord> NodeStyles
        {
            get { return nodeStyles ?? (nodeStyles = new DataMap<INode, NodeDataRecord>()); }
            set { nodeStyles = value; }
        }

        private DataMap<INode, NodeDataRecord> nodeStyles;

        [Nullable]
        public GraphBoundsData Config
        {
            get { return config ?? (config = new GraphBoundsData()); }
            set { config = value; }
        }

        private GraphBoundsData config;

        /// <summary>
        /// Reading this property is enough to create a GridPlacement, which ApplyLayout will then
        /// run.
        /// </summary>
        [NotNull]
        public GridPlacement Child
        {
            get { return child ?? (child = new GridPlacement()); }
            set { child = value; }
        }

        private GridPlacement child;

        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyObjectMapping<INode>(adapter, GroupingLayout.GroupNodesKey, groupNodes);
            ApplyNodeMapping<INode, object>(adapter, (TypedKey<object>)GroupingLayout.NodeTagsKey, nodeTags);
            ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, nodeStyles);
            ApplySettings<GraphBoundsData>(adapter, GraphBoundsData.DataKey, config);

            // The field, not the property, is tested so that this check does not itself create a
            // child; the child gets the same adapter, scope and layoutData and runs after this
            // object's own mappings.
            if (child != null)
            {
                child.ApplyLayout(adapter, scope, layoutData);
            }
        }
    }
}
