/*
 * Assigns layers to nodes that a graph data provider flags as incremental and fits them into an
 * existing layer list, then lays out every other component on its own. qjrj builds a helper graph
 * with one chain node per existing layer and one node per flagged node in the layered component.
 * It breaks that graph's cycles through MarkEdgesToReverse by reversing only connecting edges,
 * ranks it, and turns the ranks into inserted empty layers and node placements. The remaining
 * components go through a configurable layerer and merger, which the accessors and the option
 * reader can replace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class Uq2j : UqAo
	{
		/// <summary>
		/// Orders objects by descending cost: negating both values makes an ascending comparison
		/// put an edge of cost 10 before one of cost 1.
		/// </summary>
		private sealed class DescendingWeightComparer : IComparer<object>
		{
			private readonly IDataProvider weights;

			public DescendingWeightComparer(IDataProvider weights)
			{
				this.weights = weights;
			}

			public int Compare(object first, object second)
			{
				return aA0I.uA6H(0.0 - weights.GetDouble(first), 0.0 - weights.GetDouble(second));
			}
		}

		/// <summary>
		/// Lays out each component outside the fixed one; it can be replaced through a(UqAo) or the
		/// options and is never null after construction.
		/// </summary>
		private UqAo componentLayerer;

		/// <summary>
		/// Combines each separately layered component into the main layer list; the same
		/// replacement rules apply as for the layerer.
		/// </summary>
		private qlng componentMerger;

		public Uq2j()
		{
			componentLayerer = new hlS6(null);
			componentMerger = new nlnd();
		}

		/// <summary>
		/// Reads two optional entries; a value of another type, or null, leaves the current layerer
		/// or merger unchanged.
		/// </summary>
		internal virtual void a(IDictionary<object, object> options)
		{
			object obj;
			if ((obj = options["IncrementalLayerer.separateComponentsLayerer"]) is UqAo)
			{
				a((UqAo)obj);
			}
			if ((obj = options["IncrementalLayerer.layeredComponentsMerger"]) is qlng)
			{
				a((qlng)obj);
			}
		}

		public virtual void qjrj(LqyC graph, TVhJ layers, pVhg layoutData)
		{
			// Without the hint provider the method returns before touching the layers or any graph
			// data.
			IDataProvider incrementalHints = graph.ijb7(Rl8D.UlIR);
			if (incrementalHints == null)
			{
				return;
			}
			// Holds the nodes whose hint is true, in node-cursor order; this order decides which
			// flagged nodes already have a representative when edges are linked below.
			Lqf3 incrementalNodes = new Lqf3(64);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (incrementalHints.GetBool(node))
				{
					incrementalNodes.Add(node);
				}
				nodeCursor.fj57();
			}
			Graph componentGraph = new Graph();
			khli.Hhlk(graph, componentGraph);
			NqCc componentIds = graph.IjbT();
			// Starts as an identity mapping from each component index to itself; components that
			// touch an existing layer are remapped to fixedComponent below.
			int[] componentMapping = new int[AhRC.qhRt(graph, componentIds)];
			for (int i = 0; i < componentMapping.Length; i++)
			{
				componentMapping[i] = i;
			}
			// Maps each original node index to its node in componentGraph: a layer node for a
			// layered node, or a fresh copy for a flagged node.
			rAp6[] representatives = new rAp6[graph.qAm8()];
			XqXT edgeWeights = componentGraph.Cjb0();
			XqXT minLengths = componentGraph.Cjb0();
			NqCc layerIds = componentGraph.IjbT();
			rAp6[] layerNodes = new rAp6[layers.Size()];
			// The component of the first node in layer 0 is the fixed one; with no layers it is
			// -1, which no component index equals, so no flagged node is linked or placed through
			// the chain.
			int fixedComponent = (layers.Size() > 0) ? componentIds.GetInt(layers.Hjgy(0).fj5h.CqsZ()) : -1;
			Phhn layerChain = new Phhn();
			for (int layer = 0; layer < layerNodes.Length; layer++)
			{
				rAp6 layerNode = componentGraph.tjbA();
				layerNodes[layer] = layerNode;
				// The chain edge into this layer weighs the sum of YAp5 over its members, so
				// members of 2 and 3 give weight 5; layer 0 has no incoming chain edge.
				int weight = 0;
				for (HhGx cell = layers.Hjgy(layer).fj5h.kqOD; cell != null; cell = cell.ShGg())
				{
					rAp6 member = (rAp6)cell.AhGX;
					weight += member.YAp5();
					representatives[member.mApJ()] = layerNode;
					componentMapping[componentIds.GetInt(member)] = fixedComponent;
				}
				if (layer > 0)
				{
					Edge chainEdge = componentGraph.fjbV(layerNodes[layer - 1], layerNode);
					layerChain.Add(chainEdge);
					minLengths.SetInt(chainEdge, 1);
					edgeWeights.SetInt(chainEdge, weight);
				}
			}
			// Relabels every node whose component joined the fixed one, so later checks only need
			// to compare componentIds.
			gqJh allNodes = graph.Vjbm();
			while (allNodes.vj5N())
			{
				rAp6 node = allNodes.qjnJ;
				if (componentMapping[componentIds.GetInt(node)] == fixedComponent)
				{
					componentIds.SetInt(node, fixedComponent);
				}
				allNodes.fj57();
			}
			IList<object> connectingEdges = new Lqf3(incrementalNodes.get_Count() + 32);
			IIterator incrementalCursor = incrementalNodes.ri();
			while (incrementalCursor.HasNext())
			{
				rAp6 node = (rAp6)incrementalCursor.Next();
				if (componentIds.GetInt(node) != fixedComponent)
				{
					continue;
				}
				// A flagged node that is already in a layer gets a new copy, which replaces its
				// layer node as its representative.
				rAp6 nodeCopy = componentGraph.tjbA();
				representatives[node.mApJ()] = nodeCopy;
				for (Edge inEdge = node.CApn; inEdge != null; inEdge = inEdge.cAyg)
				{
					if (inEdge.gAy7())
					{
						continue;
					}
					rAp6 source = inEdge.Source;
					rAp6 sourceRepresentative = representatives[source.mApJ()];
					// A neighbour with no representative yet is skipped here; if it is a flagged
					// node of the fixed component, the edge is added later, when that node is
					// processed from the other side.
					if (sourceRepresentative == null)
					{
						continue;
					}
					Edge existing = sourceRepresentative.aApi(nodeCopy);
					// Parallel links between the same pair of nodes are merged into one edge whose
					// weight counts them.
					if (existing != null)
					{
						edgeWeights.SetInt(existing, edgeWeights.GetInt(existing) + 1);
					}
					else
					{
						Edge newEdge = componentGraph.fjbV(sourceRepresentative, nodeCopy);
						connectingEdges.Add(newEdge);
						edgeWeights.SetInt(newEdge, 1);
						minLengths.SetInt(newEdge, 1);
					}
				}
				for (Edge outEdge = node.GApt; outEdge != null; outEdge = outEdge.gAyd)
				{
					if (outEdge.gAy7())
					{
						continue;
					}
					rAp6 target = outEdge.Target;
					rAp6 targetRepresentative = representatives[target.mApJ()];
					if (targetRepresentative == null)
					{
						continue;
					}
					Edge existing = nodeCopy.aApi(targetRepresentative);
					if (existing != null)
					{
						edgeWeights.SetInt(existing, edgeWeights.GetInt(existing) + 1);
					}
					else
					{
						Edge newEdge = componentGraph.fjbV(nodeCopy, targetRepresentative);
						connectingEdges.Add(newEdge);
						edgeWeights.SetInt(newEdge, 1);
						minLengths.SetInt(newEdge, 1);
					}
				}
			}
			XqXT cycleCosts = uhOT.ahOd();
			int normalCost = 1;
			// Each chain edge costs the node count plus one, for example 10 with 9 nodes, while
			// each connecting edge costs 1, so cycle breaking prefers to reverse connecting edges.
			int chainCost = normalCost * (componentGraph.vAmy() + 1);
			fqJR chainCursor = layerChain.thhs();
			while (chainCursor.vj5N())
			{
				cycleCosts.SetInt(chainCursor.SjnK, chainCost);
				chainCursor.fj57();
			}
			for (int i = 0; i < connectingEdges.Count; i++)
			{
				Edge edge = (Edge)connectingEdges[i];
				cycleCosts.SetInt(edge, normalCost);
			}
			XqXT reversedEdges = uhOT.ahOd();
			MarkEdgesToReverse(componentGraph, reversedEdges, (IDataProvider)cycleCosts);
			Phhn reversedList = new Phhn();
			// Only connecting edges are reversed; chain edges keep their direction even if marked,
			// so the order of the existing layers is kept.
			IIterator edgeCursor = mqf8.c<object>(connectingEdges);
			while (edgeCursor.HasNext())
			{
				Edge edge = (Edge)edgeCursor.Next();
				if (reversedEdges.GetBool(edge))
				{
					componentGraph.ReverseEdge(edge);
					reversedList.Add(edge);
				}
			}
			// Ranks componentGraph using its edge weights and minimum lengths after the reversals;
			// the reversals are then undone so the edges get their first direction back.
			ohYl.JhYh(componentGraph, layerIds, edgeWeights, minLengths, long.MaxValue);
			fqJR reversedCursor = reversedList.thhs();
			while (reversedCursor.vj5N())
			{
				componentGraph.ReverseEdge(reversedCursor.SjnK);
				reversedCursor.fj57();
			}
			// Ranks are shifted so the lowest one becomes 0.
			int minLayer = int.MaxValue;
			gqJh layerCursor = componentGraph.Vjbm();
			while (layerCursor.vj5N())
			{
				minLayer = Math.Min(minLayer, layerIds.GetInt(layerCursor.qjnJ));
				layerCursor.fj57();
			}
			// targetLayer is the index where the current old layer now sits; empty layers are
			// inserted before it until it reaches its rank. Ranks 0, 2, 3 for three layers insert
			// one empty layer at 1, which moves old layers 1 and 2 to 2 and 3.
			int targetLayer = 0;
			for (int index = 0; index < layerNodes.Length; index++)
			{
				int assignedLayer = layerIds.GetInt(layerNodes[index]) - minLayer;
				while (assignedLayer > targetLayer)
				{
					layers.HjgS(olD3.Normal, targetLayer);
					targetLayer++;
				}
				targetLayer++;
			}
			IIterator placementCursor = incrementalNodes.ri();
			while (placementCursor.HasNext())
			{
				rAp6 node = (rAp6)placementCursor.Next();
				if (componentIds.GetInt(node) != fixedComponent)
				{
					continue;
				}
				rAp6 representative = representatives[node.mApJ()];
				if (representative == null)
				{
					if (layers.Size() == 0)
					{
						layers.HjgS(olD3.Normal, 0);
					}
					layers.Hjgy(0).Add(node);
					continue;
				}
				int layerIndex = layerIds.GetInt(representative) - minLayer;
				// A rank beyond the end of the list adds empty layers at the end.
				while (layerIndex >= layers.Size())
				{
					layers.HjgS(olD3.Normal, layers.Size());
				}
				layers.Hjgy(layerIndex).Add(node);
			}
			// Each component not merged into the fixed one is passed to the hider by its id, laid
			// out into a fresh layer set by componentLayerer, and merged into layers. The hider is
			// restored once after the loop and the component map is released.
			GhOA componentHider = new GhOA(graph, componentIds);
			for (int component = 0; component < componentMapping.Length; component++)
			{
				int mappedComponent = componentMapping[component];
				if (mappedComponent != fixedComponent)
				{
					componentHider.OY6v((object)mappedComponent);
					TVhJ componentLayers = layers.DjgZ();
					componentLayerer.qjrj(graph, componentLayers, layoutData);
					componentMerger.wY3D(graph, layoutData, componentLayers, layers);
				}
			}
			componentHider.xY6i();
			graph.Djb6(componentIds);
		}

		/// <summary>
		/// Marks in reversed the edges that had to stay hidden for graph to pass ihRE.fhRe,
		/// preferring cheap edges; if the graph already passes, nothing is written. Edges flagged
		/// gAy7 are hidden and marked first. For each cycle found, the remaining cost of its edges
		/// drops by the cycle's minimum, and edges that fall under 0.001 are hidden: costs 1, 1, 10
		/// hide the two unit edges and leave 9. Hidden edges are then restored from most to least
		/// costly, and any edge whose return fails the check is hidden again and marked.
		/// </summary>
		private static void MarkEdgesToReverse(Graph graph, XqXT reversed, IDataProvider costs)
		{
			if (ihRE.fhRe(graph))
			{
				return;
			}
			chOO hider = new chOO(graph);
			XqXT remainingCosts = uhOT.ahOd();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				Edge edge = edgeCursor.SjnK;
				remainingCosts.SetDouble(edge, costs.GetDouble(edge));
				reversed.SetBool(edge, false);
				if (edge.gAy7())
				{
					hider.xjbP(edge);
					reversed.SetBool(edge, true);
				}
				edgeCursor.fj57();
			}
			Phhn hiddenEdges = new Phhn();
			Phhn cycle;
			while (!(cycle = Hhhj.Hhh3(graph, true)).kqOp())
			{
				double minCost = double.MaxValue;
				for (fqJR cycleCursor = cycle.thhs(); cycleCursor.vj5N(); cycleCursor.fj57())
				{
					double cost = remainingCosts.GetDouble(cycleCursor.SjnK);
					if (cost < minCost)
					{
						minCost = cost;
					}
				}
				for (fqJR cycleCursor = cycle.thhs(); cycleCursor.vj5N(); cycleCursor.fj57())
				{
					Edge edge = cycleCursor.SjnK;
					double cost = remainingCosts.GetDouble(edge) - minCost;
					remainingCosts.SetDouble(edge, cost);
					if (cost < 0.001)
					{
						hider.xjbP(edge);
						hiddenEdges.Add(edge);
					}
				}
			}
			hiddenEdges.iqOg(new DescendingWeightComparer(costs));
			fqJR hiddenCursor = hiddenEdges.thhs();
			while (hiddenCursor.vj5N())
			{
				Edge edge = hiddenCursor.SjnK;
				hider.kY6d(edge);
				if (!ihRE.fhRe(graph))
				{
					hider.xjbP(edge);
					reversed.SetBool(edge, true);
				}
				hiddenCursor.fj57();
			}
			// Unhides every edge, including the ones marked, before returning.
			hider.xY6i();
		}

		[SpecialName]
		public virtual UqAo a()
		{
			return componentLayerer;
		}

		[SpecialName]
		public virtual void a(UqAo layerer)
		{
			if (layerer == null)
			{
				throw new ArgumentException();
			}
			componentLayerer = layerer;
		}

		[SpecialName]
		public virtual qlng b()
		{
			return componentMerger;
		}

		[SpecialName]
		public virtual void a(qlng merger)
		{
			if (merger == null)
			{
				throw new ArgumentException();
			}
			componentMerger = merger;
		}
	}
}
