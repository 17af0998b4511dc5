/*
 * Collects these values and, in ApplyLayout, passes each one to a base-class helper under an
 * AlgorithmCore key: a per-edge key binding, per-edge groups, first and second styles, first and
 * second label collections, per-node port locations, and one graph-wide settings object. The key
 * binding uses ApplyDefaultedMapping, the per-item maps use ApplyNodeMapping and the settings
 * object uses ApplySettings. Every property creates its value lazily, so reading one and filling
 * it in place is enough to have it passed on.
 */
namespace GraphLayout {
    using System;
    using System.Collections.Generic;
    using zaldaNia.Graph;
    public class EdgeDataSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public SelectedItemBinding<GraphCore.IEdge> ElementKeys {
            // The default binding takes its values from GraphKeyTable.ElementKeysKey, the same key
            // that ApplyLayout later registers it under; assigning null lets the next read rebuild
            // it.
            get => elementKeys ??= new() {
                ValueSource = AlgorithmCore.GraphKeyTable.ElementKeysKey
            };

            set => elementKeys = value;
        }

        private SelectedItemBinding<GraphCore.IEdge> elementKeys;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementGroup> ElementGroups {
            get => elementGroups ??= new();
            set => elementGroups = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementGroup> elementGroups;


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
        /// Each edge maps to a collection of ConnectionRef values rather than a single one; the map
        /// itself starts empty on first read and is written under ConnectionRef.FirstLabelsKey.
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

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> secondLabels;


        /// <summary>
        /// Keyed by node rather than by edge like the maps above, and registered under
        /// LabelData.PortLocationsKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<INode, AlgorithmCore.LabelData> PortLocations {
            get => portLocations ??= new();
            set => portLocations = value;
        }

        private DataMap<INode, AlgorithmCore.LabelData> portLocations;


        /// <summary>
        /// Marked nullable, yet the getter cannot return null because ??= creates an instance; only
        /// the backing field can be null, either before first read or after an explicit null
        /// assignment.
        /// </summary>
        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Settings {
            get => settings ??= new();
            set => settings = value;
        }

        private AlgorithmCore.GraphBoundsData settings;


        /// <summary>
        /// Works from the backing fields, so anything never touched through its property is passed
        /// as null; the settings object goes last, through ApplySettings.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyDefaultedMapping(
                a,
                AlgorithmCore.GraphKeyTable.ElementKeysKey,
                elementKeys
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.GraphKeyTable.ElementGroupsKey,
                elementGroups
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
