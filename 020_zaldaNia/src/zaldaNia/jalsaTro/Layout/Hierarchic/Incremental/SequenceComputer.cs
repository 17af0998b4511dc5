using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Provides the costs that are used while computing the sequence of the nodes in a layer.
	/// </summary>
	public interface ISequenceCostProvider
	{
		/// <summary>
		/// Called before costs are queried.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="layers">the layer information</param>
		/// <param name="ldp">the data provider</param>
		void Initialize(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp);

		/// <summary>
		/// Called during sequence computations for a pair of nodes in a layer.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="layer">the layer</param>
		/// <param name="ldp">the data provider</param>
		/// <param name="left">the left node</param>
		/// <param name="right">the right node</param>
		/// <returns>the cost of swapping the nodes</returns>
		double GetSwapCost(LayoutGraph graph, ILayer layer, IItemDataProvider ldp,
						 Node left, Node right);

		/// <summary>
		/// Called after all costs have been queried.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="layers">the layer information</param>
		/// <param name="ldp">the data provider</param>
		void Dispose(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp);
	}

	/// <summary>
	/// A single layer of a layered graph.
	/// </summary>
	public interface ILayer
	{
		/// <summary>
		/// Adds a node to this layer.
		/// </summary>
		void Add(Node node);

		/// <summary>
		/// Adds an edge that connects two nodes of this layer.
		/// </summary>
		void AddSameLayerEdge(Edge edge);

		/// <summary>
		/// The edges that connect two nodes of this layer.
		/// </summary>
		DoublyLinkedList SameLayerEdges
		{
			get;
		}

		/// <summary>
		/// Removes a node from this layer.
		/// </summary>
		void Remove(Node node);

		/// <summary>
		/// Removes this layer.
		/// </summary>
		void Remove();

		/// <summary>
		/// The nodes of this layer.
		/// </summary>
		NodeList List
		{
			get;
		}

		/// <summary>
		/// Puts the nodes of this layer in the order of the list, which holds as many nodes as the layer.
		/// </summary>
		void SetSameLayerEdges(DoublyLinkedList list);

		/// <summary>
		/// The type of this layer.
		/// </summary>
		LayerItemType Type
		{
			get;
		}

		/// <summary>
		/// The index of this layer.
		/// </summary>
		int Index
		{
			get;
		}

		/// <summary>
		/// The row this layer belongs to.
		/// </summary>
		LayerRow Row
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Handles the reversal of edges during a layout.
	/// </summary>
	public interface IReversalStrategy
	{
		/// <summary>
		/// Early setup at the start of a new computation.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="ldp">the data provider</param>
		void Prepare(LayoutGraph graph, IItemDataProvider ldp);

		/// <summary>
		/// Changes the reversed state of the edge.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="ldp">the data provider</param>
		/// <param name="edge">the edge to reverse</param>
		void Reverse(LayoutGraph graph, IItemDataProvider ldp, Edge edge);

		/// <summary>
		/// Tear down at the end of a computation.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="ldp">the data provider</param>
		void Cleanup(LayoutGraph graph, IItemDataProvider ldp);
	}

	/// <summary>
	/// How far a reduction is carried out.
	/// </summary>
	public enum ReductionLevel : int
	{
		/// <summary>
		/// None is 0, so a zero-initialized field of this type means no reduction.
		/// </summary>
		None = 0,
		Maximal = 1
	}

	/// <summary>
	/// Places and removes items of a layered graph.
	/// </summary>
	public interface IItemPlanner
	{
		/// <summary>
		/// PlaceItems and RemoveItems take the same arguments, so a planner can undo its own
		/// placement with the same layers, data provider and factory.
		/// </summary>
		void PlaceItems(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);

		void RemoveItems(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);
	}

	/// <summary>
	/// A stage that works on a layered graph.
	/// </summary>
	public interface IPlacementStage
	{
		/// <summary>
		/// Receives the item factory as well as the layers, so a stage may add or remove nodes
		/// while it runs.
		/// </summary>
		void Run(LayoutGraph graph, ILayerList layers, IItemDataProvider ldp, ILayeredItemFactory itemFactory);
	}

	/// <summary>
	/// Records changes of a node order.
	/// </summary>
	public interface IOrderHistory
	{
		/// <summary>
		/// Typed as object, so callers must keep and return it unchanged without knowing its
		/// contents.
		/// </summary>
		object Memento
		{
			get;
		}

		void Dispose();

		/// <summary>
		/// Nodes are addressed by id objects rather than Node references.
		/// </summary>
		void InsertBefore(object referenceId, object beforeId);

		void InsertAfter(object referenceId, object afterId);

		/// <summary>
		/// RemoveNode and RestoreNode take the same id, so restoring requires the id used for
		/// removal.
		/// </summary>
		void RemoveNode(object nodeId);

		void RestoreNode(object nodeId);
	}
}
