/*
 * Registers a graph settings object through ApplySettings and a per-edge BendData map through
 * ApplyNodeMapping under EdgeKeys.BendsKey, settings first.
 */
namespace GraphLayout {
    using System;
    public class ProfileSerializer: LayoutBindingBase {
        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Settings {
            get => settings ??= new();
            set => settings = value;
        }

        private AlgorithmCore.GraphBoundsData settings;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.BendData> ElementBends {
            get => elementBends ??= new();
            set => elementBends = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.BendData> elementBends;


        /// <summary>
        /// Both values come from the backing fields, so one that was never read or assigned is
        /// passed as null.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplySettings(
                a,
                AlgorithmCore.GraphBoundsData.SettingsKey,
                settings
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeys.BendsKey,
                elementBends
            );
        }
    }
}
