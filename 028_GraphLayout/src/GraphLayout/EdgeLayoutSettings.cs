/*
 * Collects per-node and per-edge data for an edge layout and, in ApplyLayout, hands each map,
 * filter and the bounds settings to the adapter under its own key. Each property except
 * NodeIndexes creates an empty container the first time it is read, so callers can fill it in
 * place. ApplyLayout reads the backing fields, not the properties, so any container that was never
 * read or set reaches the adapter as null.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class EdgeLayoutSettings : LayoutBindingBase
    {
        /// <summary>
        /// Unlike the other properties, this one has no lazy creation: it returns whatever was last
        /// set, which is null until a map is assigned.
        /// </summary>
        [NotNull]
        public EdgeBoundMap<INode, int> NodeIndexes
        {
            get { return nodeIndexes; }
            set { nodeIndexes = value; }
        }

        private EdgeBoundMap<INode, int> nodeIndexes;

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

        [NotNull]
        public DataMap<INode, object> NodeMarks
        {
            get { return nodeMarks ?? (nodeMarks = new DataMap<INode, object>()); }
            set { nodeMarks = value; }
        }

        private DataMap<INode, object> nodeMarks;

        /// <summary>
        /// The getter never returns null: setting null only clears the field, and the next read
        /// stores a new GraphBoundsData.
        /// </summary>
        [Nullable]
        public GraphBoundsData Config
        {
            get { return config ?? (config = new GraphBoundsData()); }
            set { config = value; }
        }

        private GraphBoundsData config;

        [NotNull]
        public DataMap<IEdge, BendData> EdgeBends
        {
            get { return edgeBends ?? (edgeBends = new DataMap<IEdge, BendData>()); }
            set { edgeBends = value; }
        }

        private DataMap<IEdge, BendData> edgeBends;

        [NotNull]
        public ItemFilter<IEdge> EdgeSources
        {
            get { return edgeSources ?? (edgeSources = new ItemFilter<IEdge>()); }
            set { edgeSources = value; }
        }

        private ItemFilter<IEdge> edgeSources;

        [NotNull]
        public DataMap<IEdge, double> EdgeWeights
        {
            // Every edge without its own entry weighs 1 once this getter has built the map; a map
            // assigned from outside keeps whatever default it already has.
            get
            {
                if (edgeWeights == null)
                {
                    var weights = new DataMap<IEdge, double>();
                    weights.SetDefault(1d);
                    edgeWeights = weights;
                }
                return edgeWeights;
            }
            set { edgeWeights = value; }
        }

        private DataMap<IEdge, double> edgeWeights;

        internal override void ApplyLayout(LayoutGraphAdapter adapter, ArchiveScope scope, GraphLayoutData layoutData)
        {
            // Node indexes go through the edge-bound mapping call, unlike the plain node maps
            // written below.
            ApplyBoundMapping<INode, int>(adapter, EdgeLayout.NodeIndexesKey, nodeIndexes);
            ApplyNodeMapping<INode, object>(adapter, (TypedKey<object>)EdgeLayout.NodeTagsKey, nodeTags);
            ApplyNodeMapping<INode, NodeDataRecord>(adapter, NodeDataRecord.DataKey, nodeStyles);
            ApplyNodeMapping<INode, object>(adapter, (TypedKey<object>)NodeKeys.MarkKey, nodeMarks);
            ApplyNodeMapping<IEdge, BendData>(adapter, EdgeKeys.BendKey, edgeBends);
            ApplySettings<GraphBoundsData>(adapter, GraphBoundsData.DataKey, config);
            ApplyObjectMapping<IEdge>(adapter, EdgeLayout.EdgeSourcesKey, edgeSources);
            ApplyNodeMapping<IEdge, double>(adapter, EdgeLayout.EdgeWeightsKey, edgeWeights);
        }
    }
}
