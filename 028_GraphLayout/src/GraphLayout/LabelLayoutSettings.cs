/*
 * Hands a node filter and two per-edge style maps to the adapter under the label layout's keys.
 * EdgeStyles and EdgeLabelStyles hold the same value type but go to separate keys, EdgeStyleKey
 * and EdgeLabelStyleKey.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class LabelLayoutSettings : LayoutBindingBase
    {
        [NotNull]
        public ItemFilter<INode> NodeList
        {
            get { return nodeList ?? (nodeList = new ItemFilter<INode>()); }
            set { nodeList = value; }
        }

        private ItemFilter<INode> nodeList;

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
        /// Fields are passed directly, so a filter or map whose property was never read or set
        /// reaches the adapter as null; no child or bounds settings are applied here.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyObjectMapping<INode>(adapter, LabelLayout.NodeListKey, nodeList);
            ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeStyleKey, edgeStyles);
            ApplyNodeMapping<IEdge, ElementStyle>(adapter, EdgeKeyTable.EdgeLabelStyleKey, edgeLabelStyles);
        }
    }
}
