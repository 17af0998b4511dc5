/*
 * Writes only two node maps to the adapter: node styles under the shared NodeDataRecord key and
 * node tags under a node-level key.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class NodeStyleSettings : LayoutBindingBase
    {
        [NotNull]
        public DataMap<INode, NodeDataRecord> NodeStyles
        {
            get { return nodeStyles ?? (nodeStyles = new DataMap<INode, NodeDataRecord>()); }
            set { nodeStyles = value; }
        }

        private DataMap<INode, NodeDataRecord> nodeStyles;

        [NotNull]
        public DataMap<INode, object> NodeTags
        {
            get { return nodeTags ?? (nodeTags = new DataMap<INode, object>()); }
            set { nodeTags = value; }
        }

        private DataMap<INode, object> nodeTags;

        /// <summary>
        /// Both maps are read from their fields, so a map that was never touched through its
        /// property is passed as null rather than as an empty map.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, nodeStyles);
            // NodeTags are written under NodeKeys.NodeTagsKey, apart from the NodeKeys.MarkKey that
            // EdgeLayoutSettings uses for NodeMarks.
            ApplyNodeMapping<INode, object>(adapter, NodeKeys.NodeTagsKey, nodeTags);
        }
    }
}
