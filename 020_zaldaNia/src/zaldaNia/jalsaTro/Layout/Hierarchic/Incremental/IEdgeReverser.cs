/*
 * Declares edge reversal on a LayeredGraph and its hierarchic data provider as three calls:
 * prepare, reverse one given Edge, and finish.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public interface IEdgeReverser {
				
				void PrepareReversal(LayeredGraph graph, IHierarchicDataProvider ldp);
				
				void Reverse(LayeredGraph graph, IHierarchicDataProvider ldp, Edge edge);
				
				void FinishReversal(LayeredGraph graph, IHierarchicDataProvider ldp);
		}
}
