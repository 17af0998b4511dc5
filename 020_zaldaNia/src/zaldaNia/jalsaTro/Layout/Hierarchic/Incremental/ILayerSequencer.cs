/*
 * Declares the sequencing step over a layered graph and its layers.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental {
		public interface ILayerSequencer {
				
				void SequenceLayers(LayeredGraph graph, ILayerList layers, IHierarchicDataProvider ldp);
		}
}
