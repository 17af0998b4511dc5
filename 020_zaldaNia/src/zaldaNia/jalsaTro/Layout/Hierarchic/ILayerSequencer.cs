/*
 * Orders the nodes within each of the given layer lists, using a provider of layer ids; the dummy
 * map and the minimal distances are set through write-only setters.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public interface ILayerSequencer
	{
		void SequenceLayers(rcfjphdgcmr g, nntcqfst[] layerLists, IDataProvider layerID);

		INodeMap DummyMap { set; }

		double MinimalNodeDistance { set; }

		double MinimalEdgeDistance { set; }

		double MinimalMultiEdgeDistance { set; }

		double MinimalLayerDistance { set; }
	}
}
