/*
 * Registers these values with the layout adapter: edge and node key bindings, per-edge group
 * styles, tags and data, per-node layout records, per-label placements and graph settings. It also
 * forwards the whole ApplyLayout call to a nested GridPlacement. That placement receives the same
 * three arguments. It runs after the key bindings, group styles and settings are registered, and
 * before the node-layout, label-placement, tag and data maps. Properties create their values
 * lazily, so the nested placement only runs once LayoutData has been read or assigned.
 */
namespace GraphLayout {
    using System;
    using zaldaNia.Graph;
    public class GraphElementSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public SelectedItemBinding<GraphCore.IEdge> ElementKeys {
            // Lazy default whose value source is NodeKeys.ElementKeysKey, the key ApplyLayout
            // registers it under; NodeKeys below follows the same pattern with NodeKeysKey.
            get => elementKeys ??= new() {
                ValueSource = AlgorithmCore.NodeKeys.ElementKeysKey
            };

            set => elementKeys = value;
        }

        private SelectedItemBinding<GraphCore.IEdge> elementKeys;


        [GraphCore.NotNull]
        public SelectedItemBinding<INode> NodeKeys {
            get => nodeKeys ??= new() {
                ValueSource = AlgorithmCore.NodeKeys.NodeKeysKey
            };

            set => nodeKeys = value;
        }

        private SelectedItemBinding<INode> nodeKeys;


        /// <summary>
        /// Group styles per edge, registered under PortKeyTable.GroupStyleKey rather than an
        /// EdgeKeyTable key.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.GroupStyle> ElementGroupStyles {
            get => elementGroupStyles ??= new();
            set => elementGroupStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.GroupStyle> elementGroupStyles;


        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Settings {
            get => settings ??= new();
            set => settings = value;
        }

        private AlgorithmCore.GraphBoundsData settings;


        [GraphCore.NotNull]
        public GridPlacement LayoutData {
            get => layoutData ??= new();
            set => layoutData = value;
        }

        private GridPlacement layoutData;


        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.NodeDataRecord> NodeLayouts {
            get => nodeLayouts ??= new();
            set => nodeLayouts = value;
        }

        private DataMap<INode, AlgorithmCore.NodeDataRecord> nodeLayouts;


        /// <summary>
        /// Maps each label to an EdgeLabelPlacement; ApplyLayout registers it under
        /// LayoutGraphAdapter.EdgeLabelPlacementKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> PortConnections {
            get => portConnections ??= new();
            set => portConnections = value;
        }

        private DataMap<GraphCore.ILabel, AlgorithmCore.EdgeLabelPlacement> portConnections;


        /// <summary>
        /// Values are untyped objects; tags go under EdgeKeyTable.ElementTagKey, and the
        /// ElementData map below goes under ElementDataKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> ElementTags {
            get => elementTags ??= new();
            set => elementTags = value;
        }

        private DataMap<GraphCore.IEdge, object> elementTags;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, object> ElementData {
            get => elementData ??= new();
            set => elementData = value;
        }

        private DataMap<GraphCore.IEdge, object> elementData;


        /// <summary>
        /// Reads the backing fields, so any map never read or assigned arrives at its helper as
        /// null.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyDefaultedMapping(
                a,
                AlgorithmCore.NodeKeys.ElementKeysKey,
                elementKeys
            );

            ApplyDefaultedMapping(
                a,
                AlgorithmCore.NodeKeys.NodeKeysKey,
                nodeKeys
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.PortKeyTable.GroupStyleKey,
                elementGroupStyles
            );

            ApplySettings(
                a,
                AlgorithmCore.GraphBoundsData.SettingsKey,
                settings
            );

            // The field, not the property, is tested, so the nested placement is skipped when
            // LayoutData was never read or was set to null; otherwise it gets the adapter, scope
            // and layout data unchanged.
            if (layoutData is not null) {
                layoutData.ApplyLayout(
                    a,
                    b,
                    c
                );
            }

            ApplyNodeMapping(
                a,
                AlgorithmCore.NodeDataRecord.NodeLayoutKey,
                nodeLayouts
            );

            ApplyNodeMapping(
                a,
                LayoutGraphAdapter.EdgeLabelPlacementKey,
                portConnections
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.ElementTagKey,
                elementTags
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.ElementDataKey,
                elementData
            );
        }
    }
}
