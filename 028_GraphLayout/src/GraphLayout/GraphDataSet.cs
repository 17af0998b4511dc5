/*
 * Collects per-node, per-edge and per-label values plus a few settings objects for a layout run,
 * and hands them to a LayoutGraphAdapter under fixed data keys. Each property creates its backing
 * object on first read, except NodeSpacings, which stays null until assigned. ApplyLayout reads
 * the backing fields directly, so a property never read or assigned reaches the Apply helpers as
 * null rather than as an empty map. Keyed maps go first, then the Metadata and LayoutData objects
 * apply themselves with the same graph, scope and layout data, and the label placement map is
 * applied last.
 */
using System;

using GraphCore;
using AlgorithmCore;
namespace GraphLayout
{
    public class GraphDataSet : LayoutBindingBase
    {
		  /// <summary>
		  /// Like the other lazy properties here, the getter creates an empty filter when the field
		  /// is null; assigning null only resets the field, so the next read makes a new, empty
		  /// one.
		  /// </summary>
		  [NotNull]
		public  ItemFilter<zaldaNia.Graph.INode> NodeCollection {get{return  nodeCollection ?? (nodeCollection = new ItemFilter<zaldaNia.Graph.INode>() ); }set { nodeCollection = value;}}
		  private ItemFilter<zaldaNia.Graph.INode> nodeCollection;
		  [NotNull]
		public  DataMap<IEdge, double> EdgeWidths {get{return  edgeWidths ?? (edgeWidths = new DataMap<IEdge, double>() ); }set { edgeWidths = value;}}
		  private DataMap<IEdge, double> edgeWidths;
		  [NotNull]
		public  DataMap<IEdge, double> EdgeThicknesses {get{return  edgeThicknesses ?? (edgeThicknesses = new DataMap<IEdge, double>() ); }set { edgeThicknesses = value;}}
		  private DataMap<IEdge, double> edgeThicknesses;
		  [NotNull]
		public  DeferredLayoutOperations LayoutData {get{return  layoutData ?? (layoutData = new DeferredLayoutOperations() ); }set { layoutData = value;}}
		  private DeferredLayoutOperations layoutData;
		  [NotNull]
		public  DataMap<IEdge, double> EdgeOffsets {get{return  edgeOffsets ?? (edgeOffsets = new DataMap<IEdge, double>() ); }set { edgeOffsets = value;}}
		  private DataMap<IEdge, double> edgeOffsets;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, double> NodeWeights {get{return  nodeWeights ?? (nodeWeights = new DataMap<zaldaNia.Graph.INode, double>() ); }set { nodeWeights = value;}}
		  private DataMap<zaldaNia.Graph.INode, double> nodeWeights;
		  [NotNull]
		public  ItemFilter<zaldaNia.Graph.INode> SelectedNodes {get{return  selectedNodes ?? (selectedNodes = new ItemFilter<zaldaNia.Graph.INode>() ); }set { selectedNodes = value;}}
		  private ItemFilter<zaldaNia.Graph.INode> selectedNodes;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, NodeStyleKind> NodeStyleMap
		  {
		      get
		      {
		          // The Default style is set only on a map created here; a map given through the
		          // setter keeps whatever default it already had.
		          if (nodeStyleMap == null)
		          {
		              var map = new DataMap<zaldaNia.Graph.INode, NodeStyleKind>();
		              map.SetDefault(NodeStyleKind.Default);
		              nodeStyleMap = map;
		          }
		          return nodeStyleMap;
		      }
		      set { nodeStyleMap = value;}
		  }
		  private DataMap<zaldaNia.Graph.INode, NodeStyleKind> nodeStyleMap;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, NodeDataRecord> NodeKinds {get{return  nodeKinds ?? (nodeKinds = new DataMap<zaldaNia.Graph.INode, NodeDataRecord>() ); }set { nodeKinds = value;}}
		  private DataMap<zaldaNia.Graph.INode, NodeDataRecord> nodeKinds;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, object> NodeTags {get{return  nodeTags ?? (nodeTags = new DataMap<zaldaNia.Graph.INode, object>() ); }set { nodeTags = value;}}
		  private DataMap<zaldaNia.Graph.INode, object> nodeTags;
		  /// <summary>
		  /// The getter creates a settings object whenever the field is null, so a read returns an
		  /// instance even after null was assigned, while ApplyLayout still sees the null field.
		  /// </summary>
		  [Nullable]
		public  GraphBoundsData ViewSettings {get{return  viewSettings ?? (viewSettings = new GraphBoundsData() ); }set { viewSettings = value;}}
		  private GraphBoundsData viewSettings;
		  [NotNull]
		public  GridPlacement Metadata {get{return  metadata ?? (metadata = new GridPlacement() ); }set { metadata = value;}}
		  private GridPlacement metadata;
		  [NotNull]
		public  DataMap<IEdge, double> EdgeLengths {get{return  edgeLengths ?? (edgeLengths = new DataMap<IEdge, double>() ); }set { edgeLengths = value;}}
		  private DataMap<IEdge, double> edgeLengths;
		  [NotNull]
		public  DataMap<IEdge, object> EdgeLabels {get{return  edgeLabels ?? (edgeLabels = new DataMap<IEdge, object>() ); }set { edgeLabels = value;}}
		  private DataMap<IEdge, object> edgeLabels;
		  [NotNull]
		public  DataMap<IEdge, object> EdgeTags {get{return  edgeTags ?? (edgeTags = new DataMap<IEdge, object>() ); }set { edgeTags = value;}}
		  private DataMap<IEdge, object> edgeTags;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, double> NodeHeights {get{return  nodeHeights ?? (nodeHeights = new DataMap<zaldaNia.Graph.INode, double>() ); }set { nodeHeights = value;}}
		  private DataMap<zaldaNia.Graph.INode, double> nodeHeights;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, double> NodeScales
		  {
		      get
		      {
		          // Same lazy pattern as NodeStyleMap, with a default of 1 for a map created here;
		          // a map passed to the setter does not get that default.
		          if (nodeScales == null)
		          {
		              var map = new DataMap<zaldaNia.Graph.INode, double>();
		              map.SetDefault(1d);
		              nodeScales = map;
		          }
		          return nodeScales;
		      }
		      set { nodeScales = value;}
		  }
		  private DataMap<zaldaNia.Graph.INode, double> nodeScales;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, object> NodeLabels {get{return  nodeLabels ?? (nodeLabels = new DataMap<zaldaNia.Graph.INode, object>() ); }set { nodeLabels = value;}}
		  private DataMap<zaldaNia.Graph.INode, object> nodeLabels;
		  /// <summary>
		  /// Unlike the other properties, NodeSpacings has no lazy creation: it stays null until a
		  /// caller assigns an EdgeBoundMap, and it is applied through ApplyMapper rather than
		  /// ApplyNodeMapping.
		  /// </summary>
		  [Nullable]
		public  EdgeBoundMap<zaldaNia.Graph.INode, double> NodeSpacings {get{return nodeSpacings;}set { nodeSpacings = value;}}
		  private EdgeBoundMap<zaldaNia.Graph.INode, double> nodeSpacings;
		  [NotNull]
		public  DataMap<ILabel, EdgeLabelPlacement> PortLayouts {get{return  portLayouts ?? (portLayouts = new DataMap<ILabel, EdgeLabelPlacement>() ); }set { portLayouts = value;}}
		  private DataMap<ILabel, EdgeLabelPlacement> portLayouts;

        /// <summary>
        /// ApplyNodeMapping takes both node-keyed and edge-keyed maps, with the item type as the
        /// first type argument; the filters go through ApplyObjectMapping instead.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData graphLayoutData)
        {
 			ApplyObjectMapping<zaldaNia.Graph.INode>(graph, LayoutBuilderFactory.NodeCollectionDpKey, nodeCollection);

 			ApplyNodeMapping<IEdge, double>(graph, LayoutBuilderFactory.EdgeWidthsDpKey, edgeWidths);

 			ApplyNodeMapping<IEdge, double>(graph, LayoutBuilderFactory.EdgeThicknessesDpKey, edgeThicknesses);

 			ApplyNodeMapping<IEdge, double>(graph, LayoutBuilderFactory.EdgeOffsetsDpKey, edgeOffsets);

 			ApplyNodeMapping<zaldaNia.Graph.INode, double>(graph, NodeWeightKeys.NodeWeightsDpKey, nodeWeights);

 			ApplyObjectMapping<zaldaNia.Graph.INode>(graph, LayoutBuilderFactory.SelectedNodesDpKey, selectedNodes);

 			ApplyNodeMapping<zaldaNia.Graph.INode, NodeStyleKind>(graph, LayoutBuilderFactory.NodeStyleMapDpKey, nodeStyleMap);

 			ApplyNodeMapping<zaldaNia.Graph.INode, NodeDataRecord>(graph, NodeDataRecord.DpKey, nodeKinds);

 			ApplyNodeMapping<zaldaNia.Graph.INode, object>(graph, NodeKeys.NodeTagsDpKey, nodeTags);

 			ApplyNodeMapping<zaldaNia.Graph.INode, double>(graph, LayoutBuilderFactory.NodeHeightsDpKey, nodeHeights);

 			ApplyNodeMapping<zaldaNia.Graph.INode, double>(graph, LayoutBuilderFactory.NodeScalesDpKey, nodeScales);

 			ApplyNodeMapping<zaldaNia.Graph.INode, object>(graph, LayoutBuilderFactory.NodeLabelsDpKey, nodeLabels);

 			// ViewSettings is applied as a single object under GraphBoundsData.DpKey, the key
 			// LabelDataSet and ObjectDataSet also use for their own GraphBoundsData.
 			ApplySettings<GraphBoundsData>(graph, GraphBoundsData.DpKey, viewSettings);

 			ApplyNodeMapping<IEdge, double>(graph, LayoutBuilderFactory.EdgeLengthsDpKey, edgeLengths);

 			// EdgeLabels and EdgeTags use the EdgeKeyTable keys that LabelDataSet also uses for
 			// LabelValues and LabelTexts.
 			ApplyNodeMapping<IEdge, object>(graph, EdgeKeyTable.EdgeLabelsDpKey, edgeLabels);

 			ApplyNodeMapping<IEdge, object>(graph, EdgeKeyTable.EdgeTagsDpKey, edgeTags);

 			ApplyMapper<zaldaNia.Graph.INode, double>(graph, LayoutBuilderFactory.NodeSpacingsDpKey, nodeSpacings);

 			// Metadata and LayoutData are not registered under a key but apply themselves; the
 			// null checks skip them when their properties were never read or assigned, and both
 			// run after every keyed map above.
 			if (metadata != null)
 			{
 				metadata.ApplyLayout(graph, scope, graphLayoutData);
 			}

 			if (layoutData != null)
 			{
 				layoutData.ApplyLayout(graph, scope, graphLayoutData);
 			}

 			// Applied last, after Metadata and LayoutData have run, under the adapter's
 			// EdgeLabelPlacementKey, the same key LabelDataSet uses for PortBindings.
 			ApplyNodeMapping<ILabel, EdgeLabelPlacement>(graph, LayoutGraphAdapter.EdgeLabelPlacementKey, portLayouts);

        }

    }
}
