/*
 * Contracts for the hierarchic layout phases. A layer builder turns a layer-id map and a maximum
 * layer into an array of node lists. A drawer positions those lists. A crossing counter works over
 * given layers and reversed edges. A phase controller saves and restores state through an untyped
 * memento object. The NodeList[] that SequenceLayers returns has the same type as the layerLists
 * that DoLayout takes, so a builder's result can be passed directly to a drawer.
 */
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	public enum GroupCompaction : sbyte
	{
		Compact = 0,
		Topmost = 1,
	}

	public interface ILayerCrossingCounter
	{
		int ApplyGivenLayers(LayoutGraph g, INodeMap layer, EdgeList reversedEdges);
	}

	public interface ILayerBuilder
	{
		NodeList[] SequenceLayers(LayoutGraph g, INodeMap layerID, int maxLayer);
	}

	public interface ILayeringPhaseController
	{
		object CreateMemento();
		object Memento { get; set; }
		void SetPhaseEnabled(LayoutPhase phase, bool useMemento);
		bool IsPhaseEnabled(LayoutPhase phase);
	}

	/// <summary>
	/// The four distance members and DummyMap are setters only, so their values cannot be read back
	/// through this interface.
	/// </summary>
	public interface ILayerDrawer
	{
		void DoLayout(LayoutGraph g, NodeList[] layerLists, IDataAccessor layerID);
		INodeMap DummyMap { set; }
		double MinimalNodeDistance { set; }
		double MinimalEdgeDistance { set; }
		double MinimalMultiEdgeDistance { set; }
		double MinimalLayerDistance { set; }
	}

	public enum EdgeRouting : sbyte
	{
		Polyline = 0,
		Orthogonal = 1,
	}

	public enum RankingStrategy : sbyte
	{
		Pendulum = 0,
		LinearSegments = 1,
		Polyline = 2,
		Tree = 3,
		Simplex = 4,
		MedianSimplex = 5,
	}

	public enum BarycenterMode : sbyte
	{
		Barycenter = 0,
		Median = 1,
	}

	public enum BuildMode : sbyte
	{
		Incremental = 0,
		FromScratch = 1,
	}
}
