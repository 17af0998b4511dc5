/*
 * Computes the x coordinates of nodes that are already sorted into layers by turning the layout
 * into an integer network simplex problem. Each layout node gets an auxiliary node whose rank is
 * its scaled x position. Neighbours within a layer are joined by zero-weight edges that enforce
 * the minimum spacing. Each layout edge with positive cost gets an extra auxiliary node that is
 * linked to both end nodes and weighted by that cost. The solved ranks are divided by 2520 and
 * written back as node centers. Helper edges that are added so that consecutive layers are
 * connected are removed again at the end.
 */
using System;
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
	/// <summary>
	/// Assigns the positions of the nodes within their layers by solving a network simplex problem on an auxiliary graph.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Every edge of the layout graph is represented by an auxiliary node that is connected to both end nodes.
	/// Edges between chain nodes get a higher weight, so that long edges are drawn as straight as possible.
	/// </para>
	/// </remarks>
	public class SimplexNodePlacer : NodePlacerBase
	{
		/// <summary>
		/// Coordinates are multiplied by 2520 to get integer ranks and divided by it when written
		/// back, so a distance of 1.5 becomes the rank difference 3780.
		/// </summary>
		private const int SCALE_FACTOR = 2520;
		/// <summary>
		/// Passed unchanged to every simplex call as its iteration bound; the default is
		/// long.MaxValue.
		/// </summary>
		private long simplexEdgeIterationBound = 9223372036854775807L;
		/// <summary>
		/// Cost used for an edge between two chain nodes that is not marked as a type-one conflict;
		/// higher values pull long edges straighter.
		/// </summary>
		private int cost = 32000;
		/// <summary>
		/// Cost of every other edge, and the unit of the bonus added to the middle edge of a node
		/// with odd degree.
		/// </summary>
		private int baseEdgeCost = 40;
		/// <summary>
		/// When true, consecutive chain nodes share one auxiliary node and the simpler simplex
		/// overload is used; there is no setter for it here.
		/// </summary>
		private bool mergeChains = false;

		public virtual int StraighteningFactor
		{
			get
			{
				return cost;
			}
			set
			{
				cost = value;
			}
		}

		public virtual long MaximalDuration
		{
			get
			{
				return simplexEdgeIterationBound;
			}
			set
			{
				simplexEdgeIterationBound = value;
			}
		}

		protected override void PositionLayers(NodeList[] layerLists, IDataAccessor layerID)
		{
			ComputeLayerPositions(graph, layerLists);
			// Holds each node's index within its layer, which MarkTypeOneConflicts needs.
			int[] layerPositions = new int[graph.N];
			int layerIndex = 0;
			while (layerIndex < layerLists.Length)
			{
				int position = 0;
				INodeCursor nodes = layerLists[layerIndex].Nodes();
				while (nodes.Ok)
				{
					Node node = nodes.Node;
					int index = node.Index;
					layerPositions[index] = position++;
					nodes.Next();
				}
				layerIndex++;
			}
			EdgeList helperEdges = new EdgeList();
			// Keeps one edge per pair of consecutive layers: the first out-edge of the last node
			// in layer i that has one. If no node in the layer has an out-edge, a helper edge
			// joins the first nodes of both layers and is removed again at the end.
			Edge[] layerConnectors = new Edge[layerLists.Length - 1];
			for (int i = 0; i < layerLists.Length - 1; ++i)
			{
				INodeCursor nodes = layerLists[i].Nodes();
				while (nodes.Ok)
				{
					if (nodes.Node.OutDegree > 0)
					{
						layerConnectors[i] = nodes.Node.FirstOutEdge;
					}
					nodes.Next();
				}
				if (layerConnectors[i] == null)
				{
					helperEdges.Add(layerConnectors[i] = graph.CreateEdge(layerLists[i].FirstNode(), layerLists[i + 1].FirstNode()));
				}
			}
			// Created after the helper edges, so its size graph.E also covers them.
			IEdgeMap typeOneConflicts = MapFactory.CreateEdgeMap(new bool[graph.E]);
			BrandesKopfCoordinateAssigner.MarkTypeOneConflicts(layerLists, typeOneConflicts, dummyMap, layerPositions);
			Graph auxGraph = new Graph();
			IEdgeMap edgeWeights = auxGraph.CreateEdgeMap();
			IEdgeMap minLengths = auxGraph.CreateEdgeMap();
			IEdgeMap tightEdges = auxGraph.CreateEdgeMap();
			INodeMap ranks = auxGraph.CreateNodeMap();
			Node[] edgeNodes = new Node[graph.E];
			Node[] nodeMapping = new Node[graph.N];
			for (int i = 0; i < layerLists.Length; i++)
			{
				Node previous = null;
				Node previousOriginal = null;
				int position = 0;
				INodeCursor nodes = layerLists[i].Nodes();
				while (nodes.Ok)
				{
					Node node = nodes.Node;
					int index = node.Index;
					// A chain node is merged into its predecessor's auxiliary node only if both
					// neighbours are chain nodes and the incoming edge is not in conflict.
					if (mergeChains && IsChainNode(graph, node) && IsChainNode(graph, node.FirstInEdge.Source) && IsChainNode(graph, node.FirstOutEdge.Target) && !typeOneConflicts.GetBool(node.FirstInEdge))
					{
						nodeMapping[index] = nodeMapping[node.FirstInEdge.Source.Index];
					}
					else
					{
						nodeMapping[index] = auxGraph.CreateNode();
					}
					if (previous != null)
					{
						Edge edge = auxGraph.CreateEdge(previous, nodeMapping[index]);
						tightEdges.SetBool(edge, true);
						edgeWeights.SetInt(edge, 0);
						// The spacing plus half of both widths, scaled. For widths 30 and 10 and a
						// spacing of 5, this gives 2520 * (5 + 20) = 63000.
						int distance = NumericHelper.ToInt(2520d * (GetDistanceToNextNode(previousOriginal) + (graph.GetNodeWidth(previousOriginal) + graph.GetNodeWidth(node)) * 0.5));
						minLengths.SetInt(edge, distance);
						position += distance;
					}
					ranks.SetInt(nodeMapping[index], position);
					previous = nodeMapping[index];
					previousOriginal = node;
					nodes.Next();
				}
			}
			if (!mergeChains)
			{
				for (int i = 0; i < layerLists.Length - 1; i++)
				{
					Edge connector = layerConnectors[i];
					double sourceOffset = graph.GetSourcePortOffset(connector).X;
					double targetOffset = graph.GetTargetPortOffset(connector).X;
					// Shifts the whole next layer so that the connector's two port points line up.
					// Earlier layers are already shifted, which makes the bias build up from layer
					// to layer.
					int bias = ranks.GetInt(nodeMapping[connector.Source.Index]) - ranks.GetInt(nodeMapping[connector.Target.Index]) + NumericHelper.ToInt(2520d * (sourceOffset - targetOffset));
					INodeCursor nodes = layerLists[i + 1].Nodes();
					while (nodes.Ok)
					{
						Node node = nodes.Node;
						int index = node.Index;
						addBias(nodeMapping[index], ranks, bias);
						nodes.Next();
					}
				}
			}
			int[] edgeCosts = new int[graph.E];
			INodeCursor nodeCursor = graph.CreateNodeCursor();
			while (nodeCursor.Ok)
			{
				Node node = nodeCursor.Node;
				// With odd out-degree, offset starts at -deg/2 and reaches 0 at the middle edge.
				// For degree 3 the offsets run -1, 0, 1, so the second edge gets the +160 bonus
				// that keeps it straight.
				bool odd = (node.OutDegree & 1) == 1;
				int offset = -node.OutDegree / 2;
				Edge edge = node.FirstOutEdge;
				while (edge != null)
				{
					int index = edge.Index;
					Node sourceNode = nodeMapping[edge.Source.Index];
					Node targetNode = nodeMapping[edge.Target.Index];
					// An edge inside one merged chain keeps cost 0 and so gets no edge node.
					if (sourceNode != targetNode)
					{
						int edgeCost = baseEdgeCost;
						if (!typeOneConflicts.GetBool(edge))
						{
							bool sourceIsChain = IsChainNode(graph, edge.Source);
							bool targetIsChain = IsChainNode(graph, edge.Target);
							if (sourceIsChain && targetIsChain)
							{
								edgeCost = cost;
							}
						}
						if (odd && offset == 0)
						{
							edgeCost += baseEdgeCost * 4;
						}
						edgeCosts[index] = edgeCost;
					}
					edge = edge.NextOutEdge;
					offset++;
				}
				nodeCursor.Next();
			}
			// Applies the same middle-edge bonus to the incoming edges of nodes with odd
			// in-degree.
			INodeCursor inEdgeCursor = graph.CreateNodeCursor();
			while (inEdgeCursor.Ok)
			{
				Node node = inEdgeCursor.Node;
				bool odd = (node.InDegree & 1) == 1;
				if (odd)
				{
					int offset = -node.InDegree / 2;
					Edge edge = node.FirstInEdge;
					while (edge != null)
					{
						Node sourceNode = nodeMapping[edge.Source.Index];
						Node targetNode = nodeMapping[edge.Target.Index];
						if (sourceNode != targetNode && offset == 0)
						{
							int index = edge.Index;
							edgeCosts[index] += baseEdgeCost * 4;
						}
						edge = edge.NextInEdge;
						offset++;
					}
				}
				inEdgeCursor.Next();
			}
			IEdgeCursor edgeCursor = graph.CreateEdgeCursor();
			while (edgeCursor.Ok)
			{
				Edge edge = edgeCursor.Edge;
				int index = edge.Index;
				// Lowers the cost by 10% for each extra edge at the two ends, capped at 80%. With
				// a source out-degree of 2 and a target in-degree of 3, the value is 3, so the
				// cost is multiplied by 0.7.
				edgeCosts[index] = (int)(edgeCosts[index] * (1d - 0.1 * Math.Min(8, edge.Source.OutDegree + edge.Target.InDegree - 2)));
				if (typeOneConflicts.GetBool(edge))
				{
					edgeCosts[index] = (int)(edgeCosts[index] * 0.5);
				}
				edgeCursor.Next();
			}
			INodeCursor auxCursor = graph.CreateNodeCursor();
			while (auxCursor.Ok)
			{
				Edge edge = auxCursor.Node.FirstOutEdge;
				while (edge != null)
				{
					int index = edge.Index;
					int edgeCost = edgeCosts[index];
					if (edgeCost > 0)
					{
						Node sourceNode = nodeMapping[edge.Source.Index];
						Node targetNode = nodeMapping[edge.Target.Index];
						// The edge node must stay at least the port-derived minimum length left of
						// both ends. The weighted length of its two edges therefore grows with the
						// horizontal distance between the two port points.
						Node edgeNode = auxGraph.CreateNode();
						edgeNodes[index] = edgeNode;
						Edge toSource = auxGraph.CreateEdge(edgeNode, sourceNode);
						Edge toTarget = auxGraph.CreateEdge(edgeNode, targetNode);
						edgeWeights.SetInt(toSource, edgeCost);
						edgeWeights.SetInt(toTarget, edgeCost);
						double sourcePortX = 2520d * graph.GetSourcePortOffset(edge).X;
						double targetPortX = 2520d * graph.GetTargetPortOffset(edge).X;
						if (sourcePortX > targetPortX)
						{
							int delta = NumericHelper.ToInt(NumericHelper.Round(sourcePortX - targetPortX));
							minLengths.SetInt(toSource, 0);
							minLengths.SetInt(toTarget, delta);
							// Puts the edge node at the largest rank that keeps both of its edges
							// feasible. With source 1000, target 5000 and equal ports, it gets
							// rank 1000, and the edge lengths are 0 and 4000.
							ranks.SetInt(edgeNode, Math.Min(ranks.GetInt(sourceNode), ranks.GetInt(targetNode) - delta));
						}
						else
						{
							int delta = NumericHelper.ToInt(NumericHelper.Round(targetPortX - sourcePortX));
							minLengths.SetInt(toSource, delta);
							minLengths.SetInt(toTarget, 0);
							ranks.SetInt(edgeNode, Math.Min(ranks.GetInt(sourceNode) - delta, ranks.GetInt(targetNode)));
						}
						// Marks as tight whichever of the two edges reaches its minimum length, so
						// that the edge node joins the initial tight structure.
						if (ranks.GetInt(sourceNode) - ranks.GetInt(edgeNode) != minLengths.GetInt(toSource))
						{
							tightEdges.SetBool(toTarget, true);
						}
						else
						{
							tightEdges.SetBool(toSource, true);
						}
					}
					edge = edge.NextOutEdge;
				}
				auxCursor.Next();
			}
			edgeCosts = null;
			// Connector edge nodes are made tight on both sides. Because of the bias shift, this
			// links the layer chains into one connected tight structure.
			if (!mergeChains)
			{
				for (int i = 0; i < layerLists.Length - 1; i++)
				{
					Edge connector = layerConnectors[i];
					IEdgeCursor outEdges = edgeNodes[connector.Index].CreateOutEdgeCursor();
					while (outEdges.Ok)
					{
						tightEdges.SetBool(outEdges.Edge, true);
						outEdges.Next();
					}
				}
			}
			if (mergeChains)
			{
				NetworkSimplexRanking.Simplex(auxGraph, ranks, (IDataAccessor)edgeWeights, (IDataAccessor)minLengths, simplexEdgeIterationBound);
			}
			else
			{
				NetworkSimplexRanking.Simplex(auxGraph, ranks, (IDataAccessor)edgeWeights, (IDataAccessor)minLengths, tightEdges, (Node)null, true, simplexEdgeIterationBound);
			}
			INodeCursor resultCursor = graph.CreateNodeCursor();
			while (resultCursor.Ok)
			{
				Node node = resultCursor.Node;
				// Only x changes; the y center is kept as it was.
				graph.SetCenter(node, ranks.GetInt(nodeMapping[node.Index]) / 2520d, graph.GetCenterY(node));
				resultCursor.Next();
			}
			IEdgeCursor helperCursor = helperEdges.Edges();
			while (helperCursor.Ok)
			{
				graph.RemoveEdge(helperCursor.Edge);
				helperCursor.Next();
			}
		}

		/// <summary>
		/// Calculates the sum of the weighted lengths of all edges, where the length of an edge is
		/// the rank difference of its end nodes minus its minimum length.
		/// </summary>
		/// <returns> the value of the objective function</returns>
		/// <param name="graph"> the graph
		/// </param>
		/// <param name="result"> maps nodes to levels
		/// </param>
		/// <param name="weight"> edge weights
		/// </param>
		/// <param name="minLength"> edge lengths
		/// </param>
		protected virtual int ComputeEdgeCost(Graph graph, INodeMap result, IEdgeMap weight, IEdgeMap minLength)
		{
			int total = 0;
			IEdgeCursor edges = graph.CreateEdgeCursor();
			while (edges.Ok)
			{
				Edge edge = edges.Edge;
				// Each edge adds its slack times its weight. A weight of 40 with target rank 10,
				// source rank 4 and minimum length 2 adds 160.
				total += (result.GetInt(edge.Target) - result.GetInt(edge.Source) - minLength.GetInt(edge)) * weight.GetInt(edge);
				edges.Next();
			}
			return total;
		}

		private static void addBias(Node node, INodeMap layerIds, int bias)
		{
			layerIds.SetInt(node, layerIds.GetInt(node) + bias);
		}

		/// <summary>
		/// Checks if the provided node is part of a sequence, i.e. is at most one unit wide and has exactly one in- and one outgoing edge.
		/// </summary>
		/// <param name="graph">provides access to the node widths.</param>
		/// <param name="node"> the node to check
		/// </param>
		protected static bool IsChainNode(LayoutGraph graph, Node node)
		{
			if (graph.GetNodeWidth(node) > 1d)
				return false;
			if (node.InDegree != 1)
				return false;
			if (node.OutDegree != 1)
				return false;
			return true;
		}
	}
}
