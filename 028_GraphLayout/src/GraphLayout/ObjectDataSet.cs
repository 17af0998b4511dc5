/*
 * Holds one object map each for nodes, edges, ports and labels, two more for node and edge
 * metadata, and one bounds settings object, then hands them all to a layout graph adapter. Each
 * property creates and caches an empty instance on first read. ApplyLayout registers every map,
 * and then the settings, under its own key.
 */
using System;

using GraphCore;
using AlgorithmCore;
namespace GraphLayout
{
    public class ObjectDataSet : LayoutBindingBase
    {
		  /// <summary>
		  /// Reading this getter never yields null: after a null assignment, the next read replaces
		  /// it with a new empty map.
		  /// </summary>
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, object> NodeData {get{return nodeData ?? (nodeData = new DataMap<zaldaNia.Graph.INode, object>() ); }set { nodeData = value;}}
		  private DataMap<zaldaNia.Graph.INode, object> nodeData;
		  [NotNull]
		public  DataMap<IEdge, object> EdgeData {get{return edgeData ?? (edgeData = new DataMap<IEdge, object>() ); }set { edgeData = value;}}
		  private DataMap<IEdge, object> edgeData;
		  [NotNull]
		public  DataMap<IPort, object> PortData {get{return portData ?? (portData = new DataMap<IPort, object>() ); }set { portData = value;}}
		  private DataMap<IPort, object> portData;
		  [NotNull]
		public  DataMap<ILabel, object> LabelData {get{return labelData ?? (labelData = new DataMap<ILabel, object>() ); }set { labelData = value;}}
		  private DataMap<ILabel, object> labelData;
		  /// <summary>
		  /// Keyed like NodeData but registered under a separate key, so the two node maps never
		  /// mix.
		  /// </summary>
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, object> NodeMetadata {get{return nodeMetadata ?? (nodeMetadata = new DataMap<zaldaNia.Graph.INode, object>() ); }set { nodeMetadata = value;}}
		  private DataMap<zaldaNia.Graph.INode, object> nodeMetadata;
		  [NotNull]
		public  DataMap<IEdge, object> EdgeMetadata {get{return edgeMetadata ?? (edgeMetadata = new DataMap<IEdge, object>() ); }set { edgeMetadata = value;}}
		  private DataMap<IEdge, object> edgeMetadata;
		  [Nullable]
		public  GraphBoundsData ViewSettings {get{return  viewSettings ?? (viewSettings = new GraphBoundsData() ); }set { viewSettings = value;}}
		  private GraphBoundsData viewSettings;

        /// <summary>
        /// Passes the backing fields rather than the properties, so a map never read or assigned
        /// reaches each call as null.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData graphLayoutData)
        {
 			ApplyNodeMapping<zaldaNia.Graph.INode, object>(graph, ObjectDataKeys.NodeDataDpKey, nodeData);

 			ApplyNodeMapping<IEdge, object>(graph, ObjectDataKeys.EdgeDataDpKey, edgeData);

 			ApplyNodeMapping<IPort, object>(graph, ObjectDataKeys.PortDataDpKey, portData);

 			ApplyNodeMapping<ILabel, object>(graph, ObjectDataKeys.LabelDataDpKey, labelData);

 			ApplyNodeMapping<zaldaNia.Graph.INode, object>(graph, ObjectDataKeys.NodeMetadataDpKey, nodeMetadata);

 			ApplyNodeMapping<IEdge, object>(graph, ObjectDataKeys.EdgeMetadataDpKey, edgeMetadata);

 			// The view settings go through ApplySettings, not the per-item mapping, under the key
 			// that GraphBoundsData defines.
 			ApplySettings<GraphBoundsData>(graph, GraphBoundsData.DpKey, viewSettings);

        }

    }
}
