/*
 * Gathers edge and node settings for a layout: styles, a selection filter, weights, length bounds,
 * label data, tags, options and label placements. ApplyLayout writes each of them into the graph
 * under its own key. Every property creates its object on first read and can be replaced through
 * its setter. Only the two length maps get a default when they are created: 1 for the minimum and
 * double.MaxValue for the maximum.
 */
using AlgorithmCore;
using GraphCore;
using INode = zaldaNia.Graph.INode;

namespace GraphLayout
{
    public class EdgeStyleConfig : LayoutBindingBase
    {
        private DataMap<IEdge, EdgeStyleRecord> edgeStyles;
        private ItemFilter<IEdge> edgeList;
        private DataMap<IEdge, double> edgeWeights;
        private DataMap<IEdge, double> edgeMinLengths;
        private DataMap<IEdge, double> edgeMaxLengths;
        private DataMap<IEdge, object> edgeLabelData;
        private DataMap<IEdge, object> edgeTags;
        private DataMap<INode, object> nodeTags;
        private DataMap<INode, NodeDataRecord> nodeStyles;
        private GraphBoundsData layoutOptions;
        private DataMap<ILabel, EdgeLabelPlacement> portMap;

        /// <summary>
        /// Like the other properties, the map is created on first read and can be replaced. A
        /// replacement is used as given, with no copying.
        /// </summary>
        [NotNull]
        public DataMap<IEdge, EdgeStyleRecord> EdgeStyles
        {
            get
            {
                return edgeStyles ?? (edgeStyles = new DataMap<IEdge, EdgeStyleRecord>());
            }
            set
            {
                edgeStyles = value;
            }
        }

        [NotNull]
        public ItemFilter<IEdge> EdgeList
        {
            get
            {
                return edgeList ?? (edgeList = new ItemFilter<IEdge>());
            }
            set
            {
                edgeList = value;
            }
        }

        [NotNull]
        public DataMap<IEdge, double> EdgeWeights
        {
            get
            {
                return edgeWeights ?? (edgeWeights = new DataMap<IEdge, double>());
            }
            set
            {
                edgeWeights = value;
            }
        }

        [NotNull]
        public DataMap<IEdge, double> EdgeMinLengths
        {
            get
            {
                // The default of 1 is set only when the map is created here. A map assigned
                // through the setter keeps whatever default it already has, and a map never read
                // stays null for ApplyLayout.
                if (edgeMinLengths == null)
                {
                    edgeMinLengths = new DataMap<IEdge, double>();
                    edgeMinLengths.SetDefault(1);
                }
                return edgeMinLengths;
            }
            set
            {
                edgeMinLengths = value;
            }
        }

        [NotNull]
        public DataMap<IEdge, double> EdgeMaxLengths
        {
            get
            {
                if (edgeMaxLengths == null)
                {
                    // Unset edges default to an unbounded maximum length, so an edge with no
                    // explicit value is only limited by its minimum length.
                    edgeMaxLengths = new DataMap<IEdge, double>();
                    edgeMaxLengths.SetDefault(double.MaxValue);
                }
                return edgeMaxLengths;
            }
            set
            {
                edgeMaxLengths = value;
            }
        }
        
        [NotNull]
        public DataMap<IEdge, object> EdgeLabelData
        {
            get
            {
                return edgeLabelData ?? (edgeLabelData = new DataMap<IEdge, object>());
            }
            set
            {
                edgeLabelData = value;
            }
        }

        [NotNull]
        public DataMap<IEdge, object> EdgeTags
        {
            get
            {
                return edgeTags ?? (edgeTags = new DataMap<IEdge, object>());
            }
            set
            {
                edgeTags = value;
            }
        }
        
        [NotNull]
        public DataMap<INode, object> NodeTags
        {
            get
            {
                return nodeTags ?? (nodeTags = new DataMap<INode, object>());
            }
            set
            {
                nodeTags = value;
            }
        }

		[NotNull]
        public DataMap<INode, NodeDataRecord> NodeStyles
        {
            get
            {
                return nodeStyles ?? (nodeStyles = new DataMap<INode, NodeDataRecord>());
            }
            set
            {
                nodeStyles = value;
            }
        }

        /// <summary>
        /// Marked nullable, but the getter replaces a null field with a new GraphBoundsData. Only
        /// the field that ApplyLayout reads can be null.
        /// </summary>
        [Nullable]
        public GraphBoundsData LayoutOptions
        {
            get
            {
                return layoutOptions ?? (layoutOptions = new GraphBoundsData());
            }
            set
            {
                layoutOptions = value;
            }
        }
        
        /// <summary>
        /// Keyed by ILabel rather than by edge. ApplyLayout writes it under
        /// LayoutGraphAdapter.EdgeLabelPlacementKey.
        /// </summary>
        [NotNull]
        public DataMap<ILabel, EdgeLabelPlacement> PortMap
        {
            get
            {
                return portMap ?? (portMap = new DataMap<ILabel, EdgeLabelPlacement>());
            }
            set
            {
                portMap = value;
            }
        }

        /// <summary>
        /// Uses the fields, not the properties, so maps never read or assigned reach the helpers as
        /// null. The length defaults only take effect if the property was read at least once.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData layoutData)
        {
            ApplyNodeMapping(graph, EdgeStyleKeys.StyleKey, edgeStyles);
            ApplyNodeMapping(graph, NodeDataRecord.DataKey, nodeStyles);
            ApplyNodeMapping(graph, NodeKeys.UserDataKey, nodeTags);
            ApplySettings(graph, GraphBoundsData.DataKey, layoutOptions);
            // EdgeList is an item filter rather than a value map, so it goes through
            // ApplyObjectMapping instead of ApplyNodeMapping.
            ApplyObjectMapping(graph, EdgeStyleKeys.SelectionKey, edgeList);
            ApplyNodeMapping(graph, EdgeStyleKeys.WeightKey, edgeWeights);
            // The minimum and maximum lengths use separate keys. Their unbounded and unit defaults
            // therefore apply independently, depending on which of the two properties was read.
            ApplyNodeMapping(graph, EdgeStyleKeys.MinLengthKey, edgeMinLengths);
            ApplyNodeMapping(graph, EdgeStyleKeys.MaxLengthKey, edgeMaxLengths);
            ApplyNodeMapping(graph, EdgeKeyTable.LabelDataKey, edgeLabelData);
            ApplyNodeMapping(graph, EdgeKeyTable.TagKey, edgeTags);
            ApplyNodeMapping(graph, LayoutGraphAdapter.EdgeLabelPlacementKey, portMap);
        }
    }
}
