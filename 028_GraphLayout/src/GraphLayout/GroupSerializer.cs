/*
 * Registers an edge filter under GroupKeyTable.ElementSetsKey through ApplyObjectMapping and a
 * settings object through ApplySettings; both are created lazily on first read.
 */
namespace GraphLayout {
    using System;
    public class GroupSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public ItemFilter<GraphCore.IEdge> ElementSets {
            get => elementSets ??= new();
            set => elementSets = value;
        }

        private ItemFilter<GraphCore.IEdge> elementSets;


        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Settings {
            get => settings ??= new();
            set => settings = value;
        }

        private AlgorithmCore.GraphBoundsData settings;


        /// <summary>
        /// Passes the backing fields, so either value that was never read or assigned arrives at
        /// its helper as null.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyObjectMapping(
                a,
                AlgorithmCore.GroupKeyTable.ElementSetsKey,
                elementSets
            );

            ApplySettings(
                a,
                AlgorithmCore.GraphBoundsData.SettingsKey,
                settings
            );
        }
    }
}
