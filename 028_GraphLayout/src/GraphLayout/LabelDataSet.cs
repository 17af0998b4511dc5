/*
 * Gathers label-related values for a layout run and applies them to a LayoutGraphAdapter, merging
 * two label maps into one mapper that picks a value by what owns each label. Each property lazily
 * creates its object, and ApplyLayout reads the raw fields, so untouched members reach the Apply
 * helpers as null. The selection step can draw its source from the scope when that scope is a
 * LabelingScope.
 */
using System;

using GraphCore;
using AlgorithmCore;
namespace GraphLayout
{
    public class LabelDataSet : LayoutBindingBase
    {
		  [NotNull]
		public  SelectedItemBinding<ILabel> PortCollection {get{return  portCollection ?? (portCollection = new SelectedItemBinding<ILabel>() ); }set { portCollection = value;}}
		  private SelectedItemBinding<ILabel> portCollection;
		  [NotNull]
		public  DataMap<ILabel, ILabelLayoutModel> PortStyles {get{return  portStyles ?? (portStyles = new DataMap<ILabel, ILabelLayoutModel>() ); }set { portStyles = value;}}
		  private DataMap<ILabel, ILabelLayoutModel> portStyles;
		  [NotNull]
		public  DataMap<ILabel, ILabelModelInstance> PortLabels {get{return  portLabels ?? (portLabels = new DataMap<ILabel, ILabelModelInstance>() ); }set { portLabels = value;}}
		  private DataMap<ILabel, ILabelModelInstance> portLabels;
		  [NotNull]
		public  DataMap<IEdge, object> LabelValues {get{return  labelValues ?? (labelValues = new DataMap<IEdge, object>() ); }set { labelValues = value;}}
		  private DataMap<IEdge, object> labelValues;
		  [NotNull]
		public  DataMap<IEdge, object> LabelTexts {get{return  labelTexts ?? (labelTexts = new DataMap<IEdge, object>() ); }set { labelTexts = value;}}
		  private DataMap<IEdge, object> labelTexts;
		  [NotNull]
		public  DataMap<zaldaNia.Graph.INode, NodeDataRecord> NodeLabelKinds {get{return  nodeLabelKinds ?? (nodeLabelKinds = new DataMap<zaldaNia.Graph.INode, NodeDataRecord>() ); }set { nodeLabelKinds = value;}}
		  private DataMap<zaldaNia.Graph.INode, NodeDataRecord> nodeLabelKinds;
		  [Nullable]
		public  GraphBoundsData LabelSettings {get{return  labelSettings ?? (labelSettings = new GraphBoundsData() ); }set { labelSettings = value;}}
		  private GraphBoundsData labelSettings;
		  [NotNull]
		public  DataMap<ILabel, EdgeLabelPlacement> PortBindings {get{return  portBindings ?? (portBindings = new DataMap<ILabel, EdgeLabelPlacement>() ); }set { portBindings = value;}}
		  private DataMap<ILabel, EdgeLabelPlacement> portBindings;

        /// <summary>
        /// The selection step uses portCollection.ValueSource when it is non-null, otherwise the
        /// selection sink of a LabelingScope; only that fallback is cast with as, so a sink of
        /// another type counts as null, and the step is skipped when the field is null or no source
        /// results.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter graph, ArchiveScope scope, GraphLayoutData graphLayoutData)
        {

            { LabelingScope labelingScope = scope as LabelingScope; if (portCollection != null && (portCollection.ValueSource ?? (labelingScope == null ? null : labelingScope.GetSelectionSink()) as ValueSink<bool>) != null) { ApplyDefaultedMapping<ILabel>(graph, (portCollection.ValueSource ?? (labelingScope == null ? null : labelingScope.GetSelectionSink()) as ValueSink<bool>), portCollection); } }
            // Skipped only when both maps are null; otherwise the missing side becomes a constant
            // null mapper. The getter dispatches on key.Owner: a label owned by a node reads
            // PortStyles, one owned by an edge reads PortLabels, and any other owner yields null.
            if (portStyles != null || portLabels != null)
            {

                var nodeValues = portStyles?.CreateMapping() ?? MapperFactory.Constant<ILabel, ILabelLayoutModel>(null);
                var edgeValues = portLabels?.CreateMapping() ?? MapperFactory.Constant<ILabel, ILabelModelInstance>(null);
                ApplyMapper<ILabel, object>(graph, LabelingScope.LabelModelDpKey,
                    MapperFactory.FromGetter<ILabel, object>(delegate(ILabel key) {if (key.Owner is zaldaNia.Graph.INode) {return nodeValues[key];} else if (key.Owner is IEdge) {return edgeValues[key];} return null;}));

            }

 			// LabelValues and LabelTexts go under the same EdgeKeyTable keys as GraphDataSet's
 			// EdgeLabels and EdgeTags.
 			ApplyNodeMapping<IEdge, object>(graph, EdgeKeyTable.EdgeLabelsDpKey, labelValues);

 			ApplyNodeMapping<IEdge, object>(graph, EdgeKeyTable.EdgeTagsDpKey, labelTexts);

 			ApplyNodeMapping<zaldaNia.Graph.INode, NodeDataRecord>(graph, NodeDataRecord.DpKey, nodeLabelKinds);

 			ApplySettings<GraphBoundsData>(graph, GraphBoundsData.DpKey, labelSettings);

 			ApplyNodeMapping<ILabel, EdgeLabelPlacement>(graph, LayoutGraphAdapter.EdgeLabelPlacementKey, portBindings);

        }

    }
}
