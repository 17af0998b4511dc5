/*
 * Gathers a per-edge key binding, first and second style maps, first and second label collections
 * per edge, port locations per node and a settings object. It registers each of them with the
 * layout adapter when ApplyLayout runs. The key binding defaults to
 * SubgraphKeyTable.ElementKeysKey as its value source and is registered under that same key. The
 * style maps use the shared EdgeKeyTable keys and the label maps use the ConnectionRef keys.
 */
namespace GraphLayout {
    using System;
    using System.Collections.Generic;
    using zaldaNia.Graph;
    public class EdgeSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public SelectedItemBinding<GraphCore.IEdge> ElementKeys {
            // Built on first read with its ValueSource pointing at the key that ApplyLayout
            // registers it under; setting null lets the next read rebuild this default.
            get => elementKeys ??= new() {
                ValueSource = AlgorithmCore.SubgraphKeyTable.ElementKeysKey
            };

            set => elementKeys = value;
        }

        private SelectedItemBinding<GraphCore.IEdge> elementKeys;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> FirstStyles {
            get => firstStyles ??= new();
            set => firstStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> firstStyles;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> SecondStyles {
            get => secondStyles ??= new();
            set => secondStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> secondStyles;


        /// <summary>
        /// Holds one collection of ConnectionRef per edge; first labels go under
        /// ConnectionRef.FirstLabelsKey, and SecondLabels below goes under SecondLabelsKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> FirstLabels {
            get => firstLabels ??= new();
            set => firstLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> firstLabels;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> SecondLabels {
            get => secondLabels ??= new();
            set => secondLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>>
            secondLabels;


        /// <summary>
        /// Keyed by node, not by edge, and written under LabelData.PortLocationsKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.LabelData> PortLocations {
            get => portLocations ??= new();
            set => portLocations = value;
        }

        private DataMap<INode, AlgorithmCore.LabelData> portLocations;


        /// <summary>
        /// Despite the Nullable marker, the getter always yields an object and creates one whenever
        /// the field is null.
        /// </summary>
        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Settings {
            get => settings ??= new();
            set => settings = value;
        }

        private AlgorithmCore.GraphBoundsData settings;


        /// <summary>
        /// Works from the backing fields, so a map that was never read or assigned is handed on as
        /// null; the calls run in field order and end with ApplySettings for the graph-wide
        /// settings.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyDefaultedMapping(
                a,
                AlgorithmCore.SubgraphKeyTable.ElementKeysKey,
                elementKeys
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.FirstStyleKey,
                firstStyles
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.SecondStyleKey,
                secondStyles
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.ConnectionRef.FirstLabelsKey,
                firstLabels
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.ConnectionRef.SecondLabelsKey,
                secondLabels
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.LabelData.PortLocationsKey,
                portLocations
            );

            ApplySettings(
                a,
                AlgorithmCore.GraphBoundsData.SettingsKey,
                settings
            );
        }
    }
}
