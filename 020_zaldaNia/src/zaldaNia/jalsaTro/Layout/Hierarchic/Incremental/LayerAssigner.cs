/*
 * Runs the wrapped layerer against an in-memory layer list, then reads the result back out. First
 * each edge's source is recorded. After layering, every node gets the index of the row that holds
 * it, and each edge whose source changed is reported as reversed. LayerList and Layer are the
 * minimal list and rows the layerer fills. A layer finds its index by searching the list, so the
 * index follows later inserts and removals.
 */
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Runs an incremental layerer on a plain graph and hands its result back as the layerers of
	/// <see cref="ILayerCrossingCounter"/> do: a layer index per node and the edges the layerer
	/// reversed (they stay reversed in the graph). The constraint layerer layers its helper graph
	/// with its core layerer through it.
	/// </summary>
	internal sealed class LayerAssigner
	{
		private readonly IIncrementalLayerer layerer;

		internal LayerAssigner(IIncrementalLayerer layerer)
		{
			this.layerer = layerer;
		}

		/// <summary>Returns the number of layers.</summary>
		internal int ApplyGivenLayers(LayoutGraph graph, INodeMap layerMap, EdgeList reversedEdges)
		{
			// Sources are saved before layering because the layerer reverses edges in place.
			// Comparing against them afterwards is the only way reversed edges are found.
			IEdgeMap sources = MapFactory.CreateHashedEdgeMap();
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				sources.Set(ec.Edge, ec.Edge.Source);
			}
			LayerList layers = new LayerList();
			layerer.AssignLayers(graph, layers, null);
			for (int i = 0; i < layers.Size(); i++)
			{
				for (INodeCursor nc = layers.GetRow(i).List.Nodes(); nc.Ok; nc.Next())
				{
					// The layer index is the row index: a node in the third row gets 2.
					layerMap.SetInt(nc.Node, i);
				}
			}
			for (IEdgeCursor ec = graph.CreateEdgeCursor(); ec.Ok; ec.Next())
			{
				if (ec.Edge.Source != sources.Get(ec.Edge))
				{
					reversedEdges.Add(ec.Edge);
				}
			}
			// This counts every row the layerer inserted, including any that ended up with no
			// nodes.
			return layers.Size();
		}

		private sealed class LayerList : ILayerList
		{
			private readonly List<Layer> layers = new List<Layer>();

			public int Size()
			{
				return layers.Count;
			}

			public ILayer GetRow(int i)
			{
				return layers[i];
			}

			public ILayer Insert(LayerItemType type, int position)
			{
				Layer layer = new Layer(this, type);
				layers.Insert(position, layer);
				return layer;
			}

			public void Remove(int index)
			{
				layers.RemoveAt(index);
			}

			public ILayerList CreateInstance()
			{
				return new LayerList();
			}

			/// <summary>
			/// This is a linear search, so each read of Index costs a scan of the list.
			/// </summary>
			internal int IndexOf(Layer layer)
			{
				return layers.IndexOf(layer);
			}
		}

		private sealed class Layer : ILayer
		{
			private readonly LayerList owner;
			private readonly LayerItemType type;
			private readonly NodeList nodes = new NodeList();
			/// <summary>
			/// SetSameLayerEdges replaces this reference with the list it is given.
			/// </summary>
			private DoublyLinkedList sameLayerEdges = new DoublyLinkedList();

			internal Layer(LayerList owner, LayerItemType type)
			{
				this.owner = owner;
				this.type = type;
			}

			public void Add(Node node)
			{
				nodes.Add(node);
			}

			public void AddSameLayerEdge(Edge edge)
			{
				sameLayerEdges.Add(edge);
			}

			public DoublyLinkedList SameLayerEdges
			{
				get { return sameLayerEdges; }
			}

			public void Remove(Node node)
			{
				nodes.Remove(node);
			}

			/// <summary>
			/// This removes the layer itself from its owner at its current index; its nodes stay in
			/// its own list.
			/// </summary>
			public void Remove()
			{
				owner.Remove(Index);
			}

			public NodeList List
			{
				get { return nodes; }
			}

			public void SetSameLayerEdges(DoublyLinkedList list)
			{
				sameLayerEdges = list;
			}

			public LayerItemType Type
			{
				get { return type; }
			}

			public int Index
			{
				get { return owner.IndexOf(this); }
			}

			public LayerRow Row { get; set; }
		}
	}
}
