/*
 * Holds an edge filter plus input and output style and label maps, and registers them with the
 * layout adapter in ApplyLayout. The filter goes through ApplyObjectMapping under
 * NodeListKeyTable.ElementSetsKey, and the four maps go through ApplyNodeMapping. Input maps are
 * written under the First keys and output maps under the Second keys. They therefore use the same
 * EdgeKeyTable and ConnectionRef keys that the First and Second maps of the other serializers use.
 */
namespace GraphLayout {
    using System;
    using System.Collections.Generic;
    public class GraphMapSerializer: LayoutBindingBase {
        [GraphCore.NotNull]
        public ItemFilter<GraphCore.IEdge> ElementSets {
            get => elementSets ??= new();
            set => elementSets = value;
        }

        private ItemFilter<GraphCore.IEdge> elementSets;


        [GraphCore.Nullable]
        public AlgorithmCore.GraphBoundsData Options {
            get => options ??= new();
            set => options = value;
        }

        private AlgorithmCore.GraphBoundsData options;


        /// <summary>
        /// Registered under EdgeKeyTable.FirstStyleKey; OutputStyles below pairs with
        /// SecondStyleKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> InputStyles {
            get => inputStyles ??= new();
            set => inputStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> inputStyles;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> OutputStyles {
            get => outputStyles ??= new();
            set => outputStyles = value;
        }

        private DataMap<GraphCore.IEdge, AlgorithmCore.ElementStyle> outputStyles;


        /// <summary>
        /// One ConnectionRef collection per edge, written under ConnectionRef.FirstLabelsKey;
        /// OutputLabels below uses SecondLabelsKey.
        /// </summary>
        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> InputLabels {
            get => inputLabels ??= new();
            set => inputLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> inputLabels;


        [GraphCore.NotNull]
        public DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>> OutputLabels {
            get => outputLabels ??= new();
            set => outputLabels = value;
        }

        private DataMap<GraphCore.IEdge, System.Collections.Generic.ICollection<AlgorithmCore.ConnectionRef>>
            outputLabels;


        /// <summary>
        /// Uses the backing fields, so anything never read or assigned is passed as null; the
        /// filter is registered first, then styles, then labels.
        /// </summary>
        internal override void ApplyLayout(LayoutGraphAdapter a, AlgorithmCore.ArchiveScope b, AlgorithmCore.GraphLayoutData c) {
            ApplyObjectMapping(
                a,
                AlgorithmCore.NodeListKeyTable.ElementSetsKey,
                elementSets
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.FirstStyleKey,
                inputStyles
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.EdgeKeyTable.SecondStyleKey,
                outputStyles
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.ConnectionRef.FirstLabelsKey,
                inputLabels
            );

            ApplyNodeMapping(
                a,
                AlgorithmCore.ConnectionRef.SecondLabelsKey,
                outputLabels
            );
        }
    }
}
