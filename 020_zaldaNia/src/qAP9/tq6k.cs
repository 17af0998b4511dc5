using System.Collections.Generic;
using YAlgorithms = zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Helper functionality for the component graph that is stored with a layout graph.
	/// Each node of the component graph stands for a group of original elements. Nodes whose group has a special subgraph
	/// can be merged into the node of that special subgraph.
	/// </summary>
	internal class tq6k
	{
		
		private tq6k()
		{
		}
		
		/// <returns> null if <see cref="a(LqyC)"/> has not been called for that graph </returns>
		internal static YAlgorithms.Graph b(LqyC graph)
		{
			IDataProvider dataProvider = graph.ijb7(Lq3O.Hq31);
			return dataProvider == null ? null : dataProvider.Get(graph) as YAlgorithms.Graph;
		}
		/// <summary>
		/// Creates the component graph for the given graph and stores it with that graph.
		/// <p>
		///	  The result is available via <see cref="b(LqyC)"/>.
		///</p>
		/// </summary>
		internal static YAlgorithms.Graph a(LqyC graph)
		{
			YAlgorithms.Graph bridgeComponentGraph = new YAlgorithms.Graph();
			bridgeComponentGraph.ujeh(vqP2.NqPb, Jh3E.oh3x(new Bqwq()));
			bridgeComponentGraph.ujeh(vqP2.BqPi, uhOT.chOk());
			graph.ujeh(Lq3O.Hq31, Jh3E.oh3x(bridgeComponentGraph));
			return bridgeComponentGraph;
		}
		internal static rAp6 a(YAlgorithms.Graph graph, IDictionary<object, object> corresNodes, Vqa3 nodesToObjects, object key, Cqsf createdNodes)
		{
			rAp6 result;
			if (corresNodes[key] == null)
			{
				result = a(graph, key, corresNodes, nodesToObjects);
				createdNodes.Add(result);
			}
			else
			{
				result = (rAp6) corresNodes[key];
			}
			return result;
		}
		internal static rAp6 a(YAlgorithms.Graph graph, object key, IDictionary<object, object> corresNodes, Vqa3 nodesToObjects)
		{
			rAp6 newNode = graph.tjbA();
			corresNodes[key] = newNode;
			if (nodesToObjects != null)
			{
				nodesToObjects.a(newNode, key);
			}
			return newNode;
		}
		internal static tq6k.Lq6c a(YAlgorithms.Graph graph, Lqf3 bridgeGraphs, Bqwq specialSubgraphs)
		{
			
			if (graph == null)
			{
				return null;
			}
			
			IDictionary<object, object> corresNodeDp = (IDictionary<object, object>) graph.ijb7(vqP2.NqPb).Get(graph);
			NqCc specialSubgraphProvider = (NqCc) graph.ijb7(vqP2.BqPi);
			if (corresNodeDp == null || specialSubgraphProvider == null)
			{
				return null;
			}
			
			tq6k.Lq6c result = new tq6k.Lq6c();
			Vqa3 nodesToBridgeGraphsMap = new Vqa3(bridgeGraphs.get_Count());
			for (int i = 0; i < bridgeGraphs.get_Count(); i++)
			{
				object bridgeGraph = bridgeGraphs.get_Item(i);
				rAp6 bcgNode = (rAp6) corresNodeDp[bridgeGraph];
				if (bcgNode != null)
				{
					nodesToBridgeGraphsMap.a(bcgNode, bridgeGraph);
				}
			}
			for (int i = 0; i < bridgeGraphs.get_Count(); i++)
			{
				object bridgeGraph = bridgeGraphs.get_Item(i);
				rAp6 bridgeNode = (rAp6) corresNodeDp[bridgeGraph];
				if (bridgeNode == null)
				{
					continue;
				}

				object specialSubgraphObject = specialSubgraphs.get_Item(bridgeGraph);
				rAp6 replacementNode;
				if (specialSubgraphObject != null)
				{
					replacementNode = a(graph, corresNodeDp, nodesToBridgeGraphsMap, specialSubgraphObject, result.nq6d);
				}
				else
				{
					replacementNode = bridgeNode;
				}
				Phhn outEdges = new Phhn(bridgeNode.BApE(null));
				Phhn inEdges = new Phhn(bridgeNode.mApB(null));

				for (fqJR it = outEdges.thhs(); it.vj5N(); it.fj57())
				{
					YAlgorithms.Edge adjEdge = it.SjnK;
					object otherBridgeGraph = nodesToBridgeGraphsMap.b(adjEdge.Target);
					object otherSpecialSubgraph = specialSubgraphs.get_Item(otherBridgeGraph);
					rAp6 target;
					if (otherSpecialSubgraph != null)
					{
						target = a(graph, corresNodeDp, nodesToBridgeGraphsMap, otherSpecialSubgraph, result.nq6d);
					}
					else
					{
						target = adjEdge.Target;
					}
					if (adjEdge.Source == replacementNode && adjEdge.Target == target)
					{
						continue;
					}
					// An edge with the given endpoints already exists: nothing to add.
					if (replacementNode != target && replacementNode.aApi(target) == null)
					{
						graph.fjbV(replacementNode, target);
					}
				}

				for (fqJR it = inEdges.thhs(); it.vj5N(); it.fj57())
				{
					YAlgorithms.Edge adjEdge = it.SjnK;
					object otherBridgeGraph = nodesToBridgeGraphsMap.b(adjEdge.Source);
					object otherSpecialSubgraph = specialSubgraphs.get_Item(otherBridgeGraph);
					rAp6 source;
					if (otherSpecialSubgraph != null)
					{
						source = a(graph, corresNodeDp, nodesToBridgeGraphsMap, otherSpecialSubgraph, result.nq6d);
					}
					else
					{
						source = adjEdge.Source;
					}
					if (adjEdge.Source == source && adjEdge.Target == replacementNode)
					{
						continue;
					}
					if (source != replacementNode && source.aApi(replacementNode) == null)
					{
						graph.fjbV(source, replacementNode);
					}
				}

				if (specialSubgraphObject != null)
				{
					specialSubgraphProvider.Set(replacementNode, specialSubgraphProvider.Get(bridgeNode));
					for (fqJR it = bridgeNode.QApv(); it.vj5N(); it.fj57())
					{
						YAlgorithms.Edge adjEdge = it.SjnK;
						result.gq65.Add(adjEdge);
						graph.xjbP(adjEdge);
					}

					// The bridge node has been replaced with the node of its special subgraph.
					result.xq6x.Add(bridgeNode);
					graph.xjbP(bridgeNode);
					corresNodeDp.Remove(bridgeGraph);
					result.cq6g.Add(bridgeGraph);
				}
			}
			return result;
		}
		internal class Lq6c
		{
			internal readonly Cqsf nq6d = new Cqsf();
			internal readonly Cqsf xq6x = new Cqsf();
			internal readonly Lqf3 cq6g = new Lqf3();
			internal readonly Phhn gq65 = new Phhn();
		}

	}
	
}
