using System;
using System.Collections.Generic;
using zaldaNia.jalsaTro.Algorithms.Util;
namespace zaldaNia.jalsaTro.Algorithms
{
 	/// <summary>
 	/// Breadth-first search that partitions the nodes of a graph into layers.
 	/// </summary>
 	/// <para>
 	/// The core nodes form layer 0. Every further layer holds the nodes that are reached
 	/// from the previous layer and do not belong to any earlier layer.
 	/// </para>
	public class Bfs
	{
		/// <summary>
		/// Computes the breadth-first layers of the undirected version of the given graph,
		/// starting at the given core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="coreNodes">the core nodes</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, NodeList coreNodes)
		{
			// The map is backed by an index array sized to graph.N, so it only covers nodes
			// present at this moment; it is local and dropped after the call.
			INodeMap layerIDMap = MapFactory.CreateIndexNodeMap(new int[graph.N]);
			return ComputeLayers(graph, coreNodes, layerIDMap);
		}

		/// <summary>
		/// Computes the breadth-first layers of the undirected version of the given graph,
		/// starting at the core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="isCoreNode">true iff the given node is a core node</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, IDataAccessor isCoreNode)
		{
			return ComputeLayers(graph, new NodeList(graph.CreateNodeCursor(), isCoreNode));
		}

		/// <summary>
		/// Computes the breadth-first layers of the undirected version of the given graph,
		/// starting at the core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="isCoreNode">true iff the given node is a core node</param>
		/// <param name="layerIDMap">for each node this map stores the computed layer ID as value</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, IDataAccessor isCoreNode, INodeMap layerIDMap)
		{
			return ComputeLayers(graph, new NodeList(graph.CreateNodeCursor(), isCoreNode), layerIDMap);
		}


		/// <summary>
		/// Computes the breadth-first layers of the undirected version of the given graph,
		/// starting at the given core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="coreNodes">the core nodes</param>
		/// <param name="layerIDMap">for each node this map stores the computed layer ID as value</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, NodeList coreNodes, INodeMap layerIDMap)
		{
			return ComputeLayers(graph, coreNodes, false, layerIDMap);
		}

		/// <summary>
		/// Computes the breadth-first layers of the given graph, starting at the given core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="coreNodes">the core nodes</param>
		/// <param name="directed">create a layering w.r.t. directed graph</param>
		/// <param name="layerIDMap">for each node this map stores the computed layer ID as value</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, NodeList coreNodes, bool directed, INodeMap layerIDMap)
		{
			return ComputeLayers(graph, coreNodes, directed, layerIDMap, 0);
		}

		/// <summary>
		/// Computes the breadth-first layers of the given graph, starting at the given core nodes.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="coreNodes">the core nodes</param>
		/// <param name="directed">create a layering w.r.t. directed graph</param>
		/// <param name="layerIDMap">for each node this map stores the computed layer ID as value</param>
		/// <param name="maxLayers">maximal number of layers (values &lt;= 0 mean unlimited)</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, NodeList coreNodes, bool directed, INodeMap layerIDMap, int maxLayers)
		{
			// Undirected mode follows both edge directions; directed mode follows only outgoing
			// edges, so nodes reachable only against edge direction stay at -1.
			return ComputeLayers(graph, coreNodes, directed ? AdjacencyType.Successor : AdjacencyType.Both, layerIDMap, maxLayers);
		}

		/// <summary>
		/// Computes the breadth-first layers of the given graph, starting at the given core nodes.
		/// Nodes that are not reached get the layer ID -1.
		/// </summary>
		/// <param name="graph">the input graph</param>
		/// <param name="coreNodes">the core nodes</param>
		/// <param name="direction">decides which edges to process</param>
		/// <param name="layerIDMap">for each node this map stores the computed layer ID as value</param>
		/// <param name="maxLayers">maximal number of layers (values &lt;= 0 mean unlimited)</param>
		/// <returns>the array of nodes per layer</returns>
		public static NodeList[] ComputeLayers(Graph graph, NodeList coreNodes, AdjacencyType direction, INodeMap layerIDMap, int maxLayers)
		{
			var layers = new List<NodeList>(); // temporary storage for layers
			NodeList layer; // node layer of current depth
		    
			switch (direction)
			{
			    case AdjacencyType.Predecessor: // directed --> propagate nodes through Edges to their Source (look for incoming Edges)
			    case AdjacencyType.Successor: // directed --> propagate nodes through Edges to their Target (look for outgoing Edges)
			    case AdjacencyType.Both: // undirected
			        break;

			    default:
				// Checked before the empty-graph shortcut, so an unsupported direction throws even
				// for an empty graph.
				throw new ArgumentException("Unsupported direction: " + (sbyte)direction);

			}
			// An empty graph yields an empty array and leaves layerIDMap untouched.
			if (graph.Empty)
			{
				return new NodeList[0];
			}
			layer = new NodeList(); // first layer to consider
            
            int depth = 0; 
			for (INodeCursor nodes = graph.CreateNodeCursor(); nodes.Ok; nodes.Next())
			{
				// Every node starts at -1, which marks it as unreached; the loop below relies on
				// -1 meaning "not yet assigned to a layer".
				layerIDMap.SetInt(nodes.Node, -1);
			}
			for (INodeCursor startNodes = coreNodes.Nodes(); startNodes.Ok; startNodes.Next())
			{
				Node startNode = startNodes.Node;
				// A core node listed twice is added to layer 0 twice, because this loop does not
				// check the -1 mark.
				layerIDMap.SetInt(startNode, depth);
				layer.AddLast(startNode);
			}
			// Each node is assigned a layer only once, when its mark is still -1, so every layer
			// holds new nodes and the loop ends after at most N layers.
			while (!layer.Empty)
			{
				var newLayer = layer;
				layers.Add(newLayer);
				layer = new NodeList();
				// proceed next layer
				++depth;
				// The check runs after layer depth-1 is stored and before layer depth is filled, so
				// with maxLayers = 2 layers 0 and 1 are returned, and nodes of layer 2 keep -1 in
				// layerIDMap since they do not appear in the result.
				if (maxLayers > 0 && depth == maxLayers)
				{
					break;
				}
				for (INodeCursor layerNodes = newLayer.Nodes(); layerNodes.Ok; layerNodes.Next())
				{
					Node c = layerNodes.Node;
					INodeCursor oe = (direction == AdjacencyType.Predecessor) ? c.CreatePredecessorCursor() : ((direction == AdjacencyType.Successor) ? c.CreateSuccessorCursor() : c.CreateNeighborCursor());
					for (; oe.Ok; oe.Next())
					{
						Node adjacentNode = oe.Node;
						if (layerIDMap.GetInt(adjacentNode) == -1) // hasn't been handled yet
						{
							// adjacent nodes of Node c lie in layer depth
							layerIDMap.SetInt(adjacentNode, depth);
							layer.AddLast(adjacentNode);
						}
					}
				}
			}
			return layers.ToArray();
		}
	}
}
