/*
 * Computes a layer for every node of a graph, either from scratch or by adding the nodes flagged
 * as new to an existing layer list, while keeping layering constraints, edge values and extra edge
 * weights. qjrj builds an auxiliary graph in which each existing layer, and each other node that
 * needs one, is a single aux node. Aux edges carry a minimum length and a weight in shared maps,
 * and the helper methods add, redirect and merge aux nodes and edges in those maps. Layers are
 * computed per connected component, improved by two randomized passes of local moves, and then
 * written back into the layer list. Without constraints or extra weights the whole job is passed
 * to another layerer.
 */
using System;
using System.Collections.Generic;
using hqw5.haJua;
using hqw5.iaJia;
using jlw7.saJsa;
using jlw7.uaJua;
using jq29.fqJgf;
using lqn0.DqCac;
using lqn0.faCff;
using lqn0.naCna;
using rqw9.dqJed;
using wql6.Iql5o;
using wqL3.lagl;
using wqt4.Tqu1;
using wqw7.tqJut;
using wqw7.uqJuu;
using xhRB.jhRij;
using xhRB.ThRbm;
using xhRB.yhRyj;
using xlCl.mlCfm;
using xlCl.mlCrm;
using xlCl.qlCqm;
using xlCl.rlCsm;
using xlCl.xlCGm;
using xlCl.ylCHm;
using xlCl.ylCym;
using xlCl.ylCiIC;
using xlCl.ylCiIN;
using xlqL.SqfPe;
using yl8O.pAp4;
using yqqm.cCcj;
using yqw6.XACD;
using yql6.BqmOi;
using yql6.OqmNi;
using yql6.OqmOi;
using zaldaNia.Algorithms;
using fqJh = hqw5.iaJia.fqJh;
using GqC7 = lqn0.naCna.GqC7;

namespace qAP9
{
	/// <summary>
	/// The instance fields below carry state from one step of a qjrj run to the next, so helpers
	/// depend on qjrj having filled them first.
	/// </summary>
	internal class mq2m : UqAo
	{
		/// <summary>
		/// Yields every graph node repetitions times, in the order left by handing the array to
		/// random.a. Remove marks a node, and every later copy of that node is then skipped.
		/// </summary>
		private class ShuffledNodeCursor : IIterator
		{
			private readonly rAp6[] entries;

			/// <summary>
			/// Indexed by each node's mApJ() value, so one flag covers all copies of that node.
			/// </summary>
			private bool[] removed;

			private int position = 0;

			internal ShuffledNodeCursor(LqyC graph, int repetitions)
			{
				Cqsf list = new Cqsf();
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					for (int i = 0; i < repetitions; i++)
					{
						list.Add(node);
					}
					nodeCursor.fj57();
				}
				// The generator is built from the entry count alone, so nothing else about the
				// graph feeds it.
				hqDO random = new hqDO((long)list.Count);
				entries = list.Mqs4();
				random.a(entries);
				removed = new bool[graph.yAmf()];
			}

			public virtual object Next()
			{
				if (HasNext())
				{
					return entries[position++];
				}
				throw new InvalidOperationException();
			}

			/// <summary>
			/// Marks entries[position - 1], which is the node just returned only when Remove
			/// follows Next with no HasNext in between. qjrj calls it that way. Calling it before
			/// any Next throws.
			/// </summary>
			public virtual void Remove()
			{
				if (position == 0)
				{
					throw new InvalidOperationException();
				}
				rAp6 node = entries[position - 1];
				removed[node.mApJ()] = true;
			}

			/// <summary>
			/// Moves position past removed entries as a side effect, so Next can return
			/// entries[position] directly.
			/// </summary>
			public virtual bool HasNext()
			{
				while (position < entries.Length)
				{
					rAp6 node = entries[position];
					if (removed[node.mApJ()])
					{
						position++;
					}
					else
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Head of the band chain that AddLayerConstraints creates. It stays null when that method
		/// did not run, and MergeNodes may replace it with the node it was merged into.
		/// </summary>
		private rAp6 topNode = null;

		/// <summary>
		/// End of the band chain, with the same lifecycle as topNode.
		/// </summary>
		private rAp6 bottomNode = null;

		/// <summary>
		/// Nodes flagged true here are hidden during a run, never counted as new on a fresh
		/// layering, and skipped by AssignLayers.
		/// </summary>
		private NqCc subsetNodes;

		/// <summary>
		/// Set through a(UqAo). RunCoreLayerer installs it on the core layerer only for the length
		/// of one call.
		/// </summary>
		private UqAo fallbackLayerer;

		private readonly UqAo coreLayerer;

		/// <summary>
		/// Constraint lists keyed by a node or by its group id, read from the object stored under
		/// wqu7.Uquk. It must be set before HasLayeringConstraints runs.
		/// </summary>
		private IDataProvider constraintMap;

		/// <summary>
		/// Maps a group id, or the node itself when it has no id, to a node. When several nodes
		/// share an id, the last one visited wins. Constraint partners are looked up here.
		/// </summary>
		private Bqwq representatives;

		private LqyC auxGraph;

		/// <summary>
		/// Weight per aux edge. GetCost multiplies it by the layer distance, and layer edges get
		/// the summed YAp5() of their lower layer.
		/// </summary>
		private XqXT edgeWeights;

		/// <summary>
		/// Minimum layer difference from source to target per aux edge. GetLayerRange reads it as
		/// the bound a move must respect.
		/// </summary>
		private XqXT minLengths;

		/// <summary>
		/// Aux node to the list of graph nodes that share its layer. Edge nodes have no entry here,
		/// while band and boundary nodes start with an empty list.
		/// </summary>
		private NqCc memberSets;

		/// <summary>
		/// Graph node to its aux node. Merges rewrite these entries, so always read the current
		/// value.
		/// </summary>
		private NqCc auxNodes;

		/// <summary>
		/// Provider stored under Xq22. A non-null value alone is enough to force the constrained
		/// path.
		/// </summary>
		private IDataProvider additionalWeights;

		/// <summary>
		/// Edge node to the graph edge it stands for. GetCost uses it to tell edge nodes apart from
		/// ordinary aux nodes.
		/// </summary>
		private NqCc edgeOfNode;

		/// <summary>
		/// Divisor used for the minimum layer count. At 1.0 and qAm8() = 100,
		/// Math.Floor(Math.Sqrt(100)) is 10 before gqw7.a.
		/// </summary>
		private double densityFactor = 1.0;

		/// <summary>
		/// Key for an integer per edge. GetEdgeWeight clamps it to zero or more and uses it as the
		/// weight of that edge's edge node.
		/// </summary>
		[NotNull]
		internal static readonly phhg<int> Xq22 = new phhg<int>(typeof(mq2m), "UndirectedLayerer", "AdditionalEdgeWeightDpKey");

		/// <summary>
		/// Key for a bool per edge. An edge not flagged true may not end with both of its ends in
		/// one layer, as HasSameLayerConflict and IsLayerAllowed check.
		/// </summary>
		[NotNull]
		internal static readonly phhg<bool> vq2b = new phhg<bool>(typeof(mq2m), "UndirectedLayerer", "SameLayerCandidateDpKey");

		public mq2m(UqAo layerer)
		{
			coreLayerer = layerer;
		}

		internal virtual NqCc a()
		{
			return subsetNodes;
		}

		internal virtual void b(NqCc subset)
		{
			subsetNodes = subset;
		}

		public virtual void qjrj(LqyC graph, TVhJ layers, pVhg layoutData)
		{
			// An empty layer list means a fresh run, where every non-subset node is new. Otherwise
			// only nodes flagged under Rl8D.UlIR are new, and without that provider the method
			// leaves everything as it is.
			bool noLayers = layers.Size() == 0;
			IDataProvider incrementalNodes;
			Lqf3 newNodes = new Lqf3(64);
			if (!noLayers)
			{
				incrementalNodes = graph.ijb7(Rl8D.UlIR);
				if (incrementalNodes == null)
				{
					return;
				}
				gqJh markedCursor = graph.Vjbm();
				while (markedCursor.vj5N())
				{
					rAp6 node = markedCursor.qjnJ;
					if (incrementalNodes.GetBool(node))
					{
						newNodes.Add(node);
					}
					markedCursor.fj57();
				}
			}
			else
			{
				// A fresh run builds its own flag map, so CreateAuxiliaryEdges can treat both
				// cases through incrementalNodes.
				incrementalNodes = uhOT.chOk();
				gqJh allCursor = graph.Vjbm();
				while (allCursor.vj5N())
				{
					rAp6 node = allCursor.qjnJ;
					if (subsetNodes != null && subsetNodes.GetBool(node))
					{
						((NqCc)incrementalNodes).SetBool(node, false);
					}
					else
					{
						newNodes.Add(node);
						((NqCc)incrementalNodes).SetBool(node, true);
					}
					allCursor.fj57();
				}
			}
			IDataProvider constraintProvider = graph.ijb7(wqu7.Uquk);
			if (constraintProvider == null)
			{
				constraintMap = null;
			}
			else
			{
				constraintMap = (IDataProvider)constraintProvider.Get(graph);
			}
			// HasLayeringConstraints reads constraintMap, so constraintMap has to be set first.
			bool noConstraints = !this.HasLayeringConstraints(graph, layoutData);
			auxGraph = new vqgT();
			khli.Hhlk(graph, auxGraph);
			additionalWeights = graph.ijb7(Xq22);
			auxNodes = uhOT.chOk();
			memberSets = uhOT.chOk();
			edgeWeights = uhOT.ahOd();
			minLengths = uhOT.ahOd();
			rAp6[] layerNodes = new rAp6[layers.Size()];
			NqCc layerKinds = uhOT.chOk();
			XqXT layerEdges = uhOT.ahOd();
			// One aux node per existing layer, chained with minimum length 1 so the existing order
			// cannot change. Each member's kind is recorded: 4 for the only layer, 2 for the
			// first, 3 for the last and 1 for any other. With three layers, the members of layer 1
			// get kind 1.
			for (int layerIndex = 0; layerIndex < layerNodes.Length; layerIndex++)
			{
				rAp6 layerNode = auxGraph.tjbA();
				layerNodes[layerIndex] = layerNode;
				int layerWeight = 0;
				HhGx cell = layers.Hjgy(layerIndex).fj5h.kqOD;
				while (cell != null)
				{
					rAp6 node = (rAp6)cell.AhGX;
					layerWeight += node.YAp5();
					auxNodes.Set(node, layerNode);
					if (layerNodes.Length == 1)
					{
						layerKinds.SetInt(node, 4);
					}
					else if (layerIndex == 0)
					{
						layerKinds.SetInt(node, 2);
					}
					else if (layerIndex == layerNodes.Length - 1)
					{
						layerKinds.SetInt(node, 3);
					}
					else
					{
						layerKinds.SetInt(node, 1);
					}
					cell = cell.ShGg();
				}
				// The layer node's member list is a new Cqsf built from the layer's contents, and
				// later merges extend it.
				memberSets.Set(layerNode, new Cqsf(layers.Hjgy(layerIndex).fj5h));
				if (layerIndex > 0)
				{
					rAp6 previousLayerNode = layerNodes[layerIndex - 1];
					zaldaNia.Algorithms.Edge layerEdge = auxGraph.fjbV(previousLayerNode, layerNode);
					layerEdges.SetBool(layerEdge, true);
					minLengths.SetInt(layerEdge, 1);
					edgeWeights.SetInt(layerEdge, layerWeight);
				}
			}
			IDataProvider groupIds = graph.ijb7(ElHJ.FlHK);
			representatives = new Bqwq();
			if (groupIds == null)
			{
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					representatives.set_Item(node, node);
					nodeCursor.fj57();
				}
			}
			else
			{
				gqJh nodeCursor = graph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 node = nodeCursor.qjnJ;
					object key = groupIds.Get(node);
					if (key == null)
					{
						key = node;
					}
					representatives.set_Item(key, node);
					nodeCursor.fj57();
				}
			}
			// Band nodes and constraint edges are built under the same condition that sends the
			// run down the constrained path below.
			if (!noConstraints || additionalWeights != null)
			{
				this.AddLayerConstraints(graph, (IDataProvider)layerKinds, (IDataProvider)layerEdges);
			}
			// Subset nodes stay hidden until graphHider.xY6i. Both exits after this point restore
			// them.
			chOO graphHider = new chOO(graph);
			if (subsetNodes != null)
			{
				gqJh subsetCursor = graph.Vjbm();
				while (subsetCursor.vj5N())
				{
					rAp6 node = subsetCursor.qjnJ;
					if (subsetNodes.GetBool(node))
					{
						graphHider.xjbP(node);
					}
					subsetCursor.fj57();
				}
			}
			// Fast path: when newNodes.rr() holds or the run is fresh, the core layerer does the
			// work; otherwise an Uq2j instance does.
			if (noConstraints && additionalWeights == null)
			{
				if (newNodes.rr() || noLayers)
				{
					this.RunCoreLayerer(graph, layers, layoutData);
				}
				else
				{
					new Uq2j().qjrj(graph, layers, layoutData);
				}
				graphHider.xY6i();
				return;
			}
			// The edges of topNode and bottomNode are hidden while auxiliary edges are made and
			// components are joined. Without this, the band chain would make everything one
			// component. They are restored right after.
			chOO auxHider = new chOO(auxGraph);
			if (topNode != null)
			{
				auxHider.xjbP(topNode.QApv());
			}
			if (bottomNode != null)
			{
				auxHider.xjbP(bottomNode.QApv());
			}
			Phhn undirectedEdges = this.CreateAuxiliaryEdges(graph, incrementalNodes, layoutData);
			XqXT fixedEdges = uhOT.ahOd();
			int minLayerCount = gqw7.a(Math.Floor(Math.Sqrt(graph.qAm8() / densityFactor)));
			this.ConnectComponents(undirectedEdges, fixedEdges, minLayerCount, graph);
			auxHider.xY6i();
			edgeOfNode = uhOT.chOk();
			Cqsf edgeNodes = this.CreateEdgeNodes(graph, undirectedEdges, fixedEdges);
			NqCc nodeLayers = uhOT.chOk();
			NqCc auxLayers = uhOT.chOk();
			// If the first layering puts an unflagged edge inside one layer,
			// SeparateSameLayerNodes adds fixed edges and the layers are computed again.
			int layerCount = this.AssignLayers(graph, nodeLayers, auxLayers, subsetNodes);
			IDataProvider sameLayerCandidates = graph.ijb7(vq2b);
			if (this.HasSameLayerConflict(graph, nodeLayers, subsetNodes, sameLayerCandidates))
			{
				this.SeparateSameLayerNodes(nodeLayers, edgeNodes, fixedEdges, sameLayerCandidates);
				layerCount = this.AssignLayers(graph, nodeLayers, auxLayers, subsetNodes);
			}
			// Counts graph nodes per layer. maxLayerSize is not updated afterwards, so the passes
			// below only move groups into layers smaller than the largest one at this point.
			int[] layerSizes = new int[layerCount];
			int maxLayerSize = 0;
			gqJh sizeCursor = graph.Vjbm();
			while (sizeCursor.vj5N())
			{
				rAp6 node = sizeCursor.qjnJ;
				int layer = nodeLayers.GetInt(node);
				layerSizes[layer]++;
				maxLayerSize = Math.Max(maxLayerSize, layerSizes[layer]);
				sizeCursor.fj57();
			}
			// First pass, one visit per node. A group is looked at once for each member node, and
			// a move is taken only when it strictly lowers the cost.
			IIterator firstPass = new mq2m.ShuffledNodeCursor(graph, 1);
			while (firstPass.HasNext())
			{
				rAp6 node = (rAp6)firstPass.Next();
				rAp6 auxNode = (rAp6)auxNodes.Get(node);
				int[] range = this.GetLayerRange(auxNode, (IDataProvider)auxLayers, fixedEdges);
				// A range whose upper bound is at most its lower bound leaves no freedom, so the
				// node is dropped from this pass.
				if (range[1] <= range[0])
				{
					firstPass.Remove();
					continue;
				}
				int currentLayer = auxLayers.GetInt(auxNode);
				Cqsf groupMembers = (Cqsf)memberSets.Get(auxNode);
				int bestLayer = currentLayer;
				int bestCost = this.GetCost(auxNode, currentLayer, (IDataProvider)auxLayers);
				// The upper bound may be int.MaxValue, so layerCount also limits the loop.
				for (int layer = range[0]; layer <= range[1] && layer < layerCount; layer++)
				{
					if (layer == currentLayer || !this.IsLayerAllowed(groupMembers, layer, (IDataProvider)nodeLayers, sameLayerCandidates))
					{
						continue;
					}
					int cost = this.GetCost(auxNode, layer, (IDataProvider)auxLayers);
					// For example, a group at layer 3 with cost 5 moves to layer 4 with cost 2,
					// provided layer 4 holds fewer nodes than maxLayerSize.
					if (layerSizes[layer] < maxLayerSize && cost < bestCost)
					{
						bestLayer = layer;
						bestCost = cost;
					}
				}
				// All group members follow the aux node, which keeps nodeLayers in step with
				// auxLayers for the checks in IsLayerAllowed.
				if (bestLayer != currentLayer)
				{
					layerSizes[currentLayer]--;
					layerSizes[bestLayer]++;
					auxLayers.SetInt(auxNode, bestLayer);
					gqJh memberCursor = groupMembers.iqsw();
					while (memberCursor.vj5N())
					{
						nodeLayers.SetInt(memberCursor.qjnJ, bestLayer);
						memberCursor.fj57();
					}
				}
			}
			// Second pass, with three visits per node. It also takes an equal-cost move toward a
			// less-filled layer: with costs of 4 and 4 and sizes of 2 and 5, it picks the layer of
			// size 2.
			IIterator secondPass = new mq2m.ShuffledNodeCursor(graph, 3);
			while (secondPass.HasNext())
			{
				rAp6 node = (rAp6)secondPass.Next();
				rAp6 auxNode = (rAp6)auxNodes.Get(node);
				int[] range = this.GetLayerRange(auxNode, (IDataProvider)auxLayers, fixedEdges);
				if (range[1] <= range[0])
				{
					secondPass.Remove();
					continue;
				}
				int currentLayer = auxLayers.GetInt(auxNode);
				Cqsf groupMembers = (Cqsf)memberSets.Get(auxNode);
				int bestLayer = currentLayer;
				int bestCost = this.GetCost(auxNode, currentLayer, (IDataProvider)auxLayers);
				for (int layer = range[0]; layer <= range[1] && layer < layerCount; layer++)
				{
					if (layer == currentLayer || !this.IsLayerAllowed(groupMembers, layer, (IDataProvider)nodeLayers, sameLayerCandidates))
					{
						continue;
					}
					int cost = this.GetCost(auxNode, layer, (IDataProvider)auxLayers);
					if (layerSizes[layer] >= maxLayerSize)
					{
						continue;
					}
					if (cost < bestCost || (cost == bestCost && layerSizes[layer] < layerSizes[bestLayer]))
					{
						bestLayer = layer;
						bestCost = cost;
					}
				}
				if (bestLayer != currentLayer)
				{
					layerSizes[currentLayer]--;
					layerSizes[bestLayer]++;
					auxLayers.SetInt(auxNode, bestLayer);
					gqJh memberCursor = groupMembers.iqsw();
					while (memberCursor.vj5N())
					{
						nodeLayers.SetInt(memberCursor.qjnJ, bestLayer);
						memberCursor.fj57();
					}
				}
			}
			NqCc finalLayers = uhOT.chOk();
			// finalLayers is filled by rlDZ.RYON from nodeLayers. The loop below reads only the
			// first member of each old layer and takes it to stand for the whole layer.
			new rlDZ().RYON(graph, nodeLayers, finalLayers);
			int nextLayer = 0;
			for (int index = 0; index < layerNodes.Length; index++)
			{
				rAp6 firstMember = ((Cqsf)memberSets.Get(layerNodes[index])).CqsZ();
				int targetLayer = finalLayers.GetInt(firstMember);
				// Adds Normal layers in front of an old layer until that layer sits at its target
				// index. If old layers map to 0 and 3, layers are added at 1 and 2.
				while (targetLayer > nextLayer)
				{
					layers.HjgS(olD3.Normal, nextLayer);
					nextLayer++;
				}
				nextLayer++;
			}
			IIterator newNodeCursor = newNodes.ri();
			while (newNodeCursor.HasNext())
			{
				rAp6 node = (rAp6)newNodeCursor.Next();
				int layer = finalLayers.GetInt(node);
				// A new node whose layer lies past the end gets Normal layers appended until the
				// index exists.
				while (layer >= layers.Size())
				{
					layers.HjgS(olD3.Normal, layers.Size());
				}
				layers.Hjgy(layer).Add(node);
			}
			graphHider.xY6i();
			// representatives is cleared, but the other per-run maps are kept until the next qjrj
			// replaces them.
			representatives.Clear();
		}

		internal virtual void a(UqAo layerer)
		{
			fallbackLayerer = layerer;
		}

		internal virtual UqAo b()
		{
			return fallbackLayerer;
		}

		/// <summary>
		/// Labels components with AhRC.qhRt and calls hider.OY6v for each label before running
		/// ohYl.JhYh, so each component is layered on its own. The largest returned count is kept,
		/// and the components map and hider are released afterwards.
		/// </summary>
		private int LayerAuxiliaryGraph(NqCc layers)
		{
			NqCc components = auxGraph.IjbT();
			int componentCount = AhRC.qhRt(auxGraph, components);
			GhOA hider = new GhOA(auxGraph, components);
			int layerCount = 0;
			int component = 0;
			while (component < componentCount)
			{
				hider.OY6v((object)component);
				layerCount = Math.Max(layerCount, ohYl.JhYh(auxGraph, layers, edgeWeights, minLengths, long.MaxValue));
				component++;
			}
			auxGraph.Djb6(components);
			hider.xY6i();
			return layerCount;
		}

		/// <summary>
		/// Sets aside single-member aux nodes with EApx() equal to 0, except top and bottom, and
		/// layers the rest. It then places each set-aside node one layer above or below a placed
		/// neighbour and ties it there with a fixed edge.
		/// </summary>
		private void PlaceIsolatedNodes(XqXT fixedEdges, int minLayerCount)
		{
			Cqsf isolatedNodes = new Cqsf();
			gqJh nodeCursor = auxGraph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				Cqsf groupMembers = (Cqsf)memberSets.Get(node);
				if (node != topNode && node != bottomNode && node.EApx() == 0 && groupMembers.Count == 1)
				{
					isolatedNodes.Add(node);
				}
				nodeCursor.fj57();
			}
			if (isolatedNodes.kqOp())
			{
				return;
			}
			chOO hider = new chOO(auxGraph);
			hider.xjbP(isolatedNodes);
			NqCc layers = uhOT.chOk();
			int layerCount = this.LayerAuxiliaryGraph(layers);
			// Pads up to minLayerCount and shifts everything by half the padding. With 4 layers
			// and a minimum of 10 there are 6 extra layers, an offset of 3, and 10 size slots.
			int extraLayers = Math.Max(0, minLayerCount - layerCount);
			int[] layerSizes = new int[layerCount + extraLayers];
			int offset = extraLayers / 2;
			NqCc placed = uhOT.chOk();
			gqJh layerCursor = auxGraph.Vjbm();
			while (layerCursor.vj5N())
			{
				rAp6 node = layerCursor.qjnJ;
				int layer = layers.GetInt(node) + offset;
				layers.SetInt(node, layer);
				placed.SetBool(node, true);
				// topNode and bottomNode are pinned to 0 and Math.Max(layerCount, 1). They are
				// left out of layerSizes, so they never count as occupying a layer.
				if (topNode == node)
				{
					layers.SetInt(topNode, 0);
				}
				else if (bottomNode == node)
				{
					layers.SetInt(bottomNode, Math.Max(layerCount, 1));
				}
				else
				{
					layerSizes[layer]++;
				}
				layerCursor.fj57();
			}
			hider.xY6i();
			lqnD queue = new WqaV(auxGraph);
			gqJh isolatedCursor = isolatedNodes.iqsw();
			while (isolatedCursor.vj5N())
			{
				rAp6 node = isolatedCursor.qjnJ;
				Cqsf groupMembers = (Cqsf)memberSets.Get(node);
				int placedNeighbors = 0;
				rAp6 member = groupMembers.CqsZ();
				fqJR edgeCursor = member.QApv();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					rAp6 neighbor = (rAp6)auxNodes.Get(edge.jAye(member));
					if (placed.GetBool(neighbor))
					{
						placedNeighbors++;
					}
					edgeCursor.fj57();
				}
				// The key is qAm8() minus the number of placed neighbours, and it drops by one
				// each time another neighbour gets placed. Nodes with more placed neighbours
				// therefore carry smaller keys.
				queue.BjnI(node, auxGraph.qAm8() - placedNeighbors);
				isolatedCursor.fj57();
			}
			NqCc anchors = uhOT.chOk();
			while (!queue.dr())
			{
				rAp6 node = queue.ojnw();
				int bestLayer = -1;
				rAp6 anchor = null;
				Cqsf groupMembers = (Cqsf)memberSets.Get(node);
				gqJh neighborCursor = groupMembers.CqsZ().HApe();
				while (neighborCursor.vj5N())
				{
					rAp6 neighbor = (rAp6)auxNodes.Get(neighborCursor.qjnJ);
					if (placed.GetBool(neighbor))
					{
						int neighborLayer = layers.GetInt(neighbor);
						// The first placed neighbour sets the anchor and prefers the layer above
						// it, or the one below when that is emptier. Later neighbours replace it
						// only with a strictly emptier adjacent layer.
						if (anchor != null)
						{
							if (neighborLayer > 0 && layerSizes[neighborLayer - 1] < layerSizes[bestLayer])
							{
								bestLayer = neighborLayer - 1;
								anchor = neighbor;
							}
							if (neighborLayer + 1 < layerSizes.Length && layerSizes[neighborLayer + 1] < layerSizes[bestLayer])
							{
								bestLayer = neighborLayer + 1;
								anchor = neighbor;
							}
						}
						else
						{
							anchor = neighbor;
							if (neighborLayer > 0)
							{
								bestLayer = neighborLayer - 1;
							}
							if (neighborLayer + 1 < layerSizes.Length && (bestLayer < 0 || layerSizes[neighborLayer + 1] < layerSizes[bestLayer]))
							{
								bestLayer = neighborLayer + 1;
							}
						}
					}
					neighborCursor.fj57();
				}
				// With no placed neighbour the node goes to layer 0, and its anchor stays null.
				if (bestLayer < 0)
				{
					bestLayer = 0;
				}
				layers.SetInt(node, bestLayer);
				anchors.Set(node, anchor);
				layerSizes[bestLayer]++;
				placed.SetBool(node, true);
				gqJh updateCursor = groupMembers.CqsZ().HApe();
				while (updateCursor.vj5N())
				{
					rAp6 neighbor = (rAp6)auxNodes.Get(updateCursor.qjnJ);
					if (queue.vjn8(neighbor))
					{
						queue.Yjnf(neighbor, queue.BjnZ(neighbor) - 1);
					}
					updateCursor.fj57();
				}
			}
			gqJh connectCursor = isolatedNodes.iqsw();
			while (connectCursor.vj5N())
			{
				rAp6 node = connectCursor.qjnJ;
				rAp6 anchor = (rAp6)anchors.Get(node);
				zaldaNia.Algorithms.Edge edge;
				// A node without an anchor is tied below topNode. Otherwise the fixed edge runs
				// from the higher of the two nodes to the lower, with minimum length 1.
				if (anchor == null)
				{
					edge = auxGraph.fjbV(topNode, node);
				}
				else if (layers.GetInt(node) < layers.GetInt(anchor))
				{
					edge = auxGraph.fjbV(node, anchor);
				}
				else
				{
					edge = auxGraph.fjbV(anchor, node);
				}
				fixedEdges.SetBool(edge, true);
				minLengths.SetInt(edge, 1);
				edgeWeights.SetInt(edge, 1);
				connectCursor.fj57();
			}
		}

		/// <summary>
		/// Refuses a layer when any member has an edge that is not flagged in sameLayerCandidates
		/// and whose other end already sits in that layer. Without the provider every layer is
		/// allowed.
		/// </summary>
		private bool IsLayerAllowed(Cqsf groupMembers, int layer, IDataProvider nodeLayers, IDataProvider sameLayerCandidates)
		{
			if (sameLayerCandidates == null)
			{
				return true;
			}
			gqJh memberCursor = groupMembers.iqsw();
			while (memberCursor.vj5N())
			{
				rAp6 member = memberCursor.qjnJ;
				fqJR edgeCursor = member.QApv();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					if (!sameLayerCandidates.GetBool(edge) && layer == nodeLayers.GetInt(edge.jAye(member)))
					{
						return false;
					}
					edgeCursor.fj57();
				}
				memberCursor.fj57();
			}
			return true;
		}

		/// <summary>
		/// Builds the interval from non-fixed edges only. An incoming edge raises the lower bound
		/// to source layer + min length, and an outgoing edge lowers the upper bound to target
		/// layer − min length. An in-edge from layer 2 and an out-edge to layer 6, each with length
		/// 1, give [3, 5].
		/// </summary>
		private int[] GetLayerRange(rAp6 node, IDataProvider layers, XqXT fixedEdges)
		{
			int lowest = 0;
			int highest = int.MaxValue;
			fqJR edgeCursor = node.QApv();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (!fixedEdges.GetBool(edge))
				{
					rAp6 opposite = edge.jAye(node);
					int oppositeLayer = layers.GetInt(opposite);
					if (opposite == edge.Source)
					{
						lowest = Math.Max(lowest, oppositeLayer + minLengths.GetInt(edge));
					}
					else
					{
						highest = Math.Min(highest, oppositeLayer - minLengths.GetInt(edge));
					}
				}
				edgeCursor.fj57();
			}
			return new int[]
			{
				lowest,
				highest
			};
		}

		/// <summary>
		/// Sums |layer − other layer| × edge weight. When the other end is an edge node, its own
		/// layer is ignored and the aux node at the far end of its other edge (GApt or LApa) is
		/// used. A node at layer 5 whose edge node leads to layer 2, with weight 3, adds 9.
		/// </summary>
		private int GetCost(rAp6 node, int layer, IDataProvider layers)
		{
			int cost = 0;
			fqJR edgeCursor = node.QApv();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				rAp6 opposite = edge.jAye(node);
				int oppositeLayer;
				if (edgeOfNode.Get(opposite) == null)
				{
					oppositeLayer = layers.GetInt(opposite);
				}
				else
				{
					zaldaNia.Algorithms.Edge firstEdge = opposite.GApt;
					rAp6 farNode;
					if (firstEdge == edge)
					{
						farNode = opposite.LApa.Target;
					}
					else
					{
						farNode = firstEdge.Target;
					}
					oppositeLayer = layers.GetInt(farNode);
				}
				cost += Math.Abs(layer - oppositeLayer) * edgeWeights.GetInt(edge);
				edgeCursor.fj57();
			}
			return cost;
		}

		private void ConnectComponents(Phhn undirectedEdges, XqXT fixedEdges, int minLayerCount, LqyC graph)
		{
			// Returns at once when ihRE.nhRi reports on the aux graph.
			if (ihRE.nhRi(auxGraph))
			{
				return;
			}
			// Temporary aux edges stand in for the undirected edges so components are found with
			// them counted. They are removed again once topNode is linked to one node of each
			// other component.
			Phhn temporaryEdges = new Phhn();
			fqJR edgeCursor = undirectedEdges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				rAp6 source = (rAp6)auxNodes.Get(edge.Source);
				rAp6 target = (rAp6)auxNodes.Get(edge.Target);
				zaldaNia.Algorithms.Edge temporaryEdge = auxGraph.fjbV(source, target);
				temporaryEdges.Add(temporaryEdge);
				edgeCursor.fj57();
			}
			Cqsf[] components = AhRC.XhRr(auxGraph);
			for (int index = 0; index < components.Length; index++)
			{
				rAp6 first = components[index].CqsZ();
				if (first != topNode)
				{
					auxGraph.fjbV(topNode, first);
				}
			}
			fqJR temporaryCursor = temporaryEdges.thhs();
			while (temporaryCursor.vj5N())
			{
				auxGraph.kjbl(temporaryCursor.SjnK);
				temporaryCursor.fj57();
			}
			this.PlaceIsolatedNodes(fixedEdges, minLayerCount);
		}

		/// <summary>
		/// Looks for a graph edge that touches no subset node, is not flagged, and has both ends in
		/// the same layer. It stops at the first one found.
		/// </summary>
		private bool HasSameLayerConflict(LqyC graph, NqCc nodeLayers, NqCc subset, IDataProvider sameLayerCandidates)
		{
			if (sameLayerCandidates == null)
			{
				return false;
			}
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				bool inSubset = subset != null && (subset.GetBool(edge.Source) || subset.GetBool(edge.Target));
				if (!inSubset && !sameLayerCandidates.GetBool(edge) && nodeLayers.GetInt(edge.Source) == nodeLayers.GetInt(edge.Target))
				{
					return true;
				}
				edgeCursor.fj57();
			}
			return false;
		}

		private void SeparateSameLayerNodes(NqCc nodeLayers, Cqsf edgeNodes, XqXT fixedEdges, IDataProvider sameLayerCandidates)
		{
			Phhn unresolved = new Phhn();
			gqJh nodeCursor = edgeNodes.iqsw();
			while (nodeCursor.vj5N())
			{
				rAp6 edgeNode = nodeCursor.qjnJ;
				// Removes every edge node from the aux graph, so later layering no longer uses
				// them. edgeOfNode still keeps their edges.
				auxGraph.ejbq(edgeNode);
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)edgeOfNode.Get(edgeNode);
				if (sameLayerCandidates != null && !sameLayerCandidates.GetBool(edge))
				{
					rAp6 source = (rAp6)auxNodes.Get(edge.Source);
					rAp6 target = (rAp6)auxNodes.Get(edge.Target);
					// Unflagged edges whose ends are in different layers are pinned at their
					// current order and distance. Source at layer 2 and target at 5 gives a fixed
					// edge from source to target with minimum length 3.
					if (source != target)
					{
						int sourceLayer = nodeLayers.GetInt(edge.Source);
						int targetLayer = nodeLayers.GetInt(edge.Target);
						if (sourceLayer < targetLayer)
						{
							zaldaNia.Algorithms.Edge forward = auxGraph.fjbV(source, target);
							fixedEdges.SetBool(forward, true);
							minLengths.SetInt(forward, targetLayer - sourceLayer);
							edgeWeights.SetInt(forward, 1);
						}
						else if (targetLayer < sourceLayer)
						{
							zaldaNia.Algorithms.Edge backward = auxGraph.fjbV(target, source);
							fixedEdges.SetBool(backward, true);
							minLengths.SetInt(backward, sourceLayer - targetLayer);
							edgeWeights.SetInt(backward, 1);
						}
						else
						{
							unresolved.Add(edge);
						}
					}
				}
				nodeCursor.fj57();
			}
			XqXT separatingEdges = uhOT.ahOd();
			fqJR unresolvedCursor = unresolved.thhs();
			while (unresolvedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = unresolvedCursor.SjnK;
				separatingEdges.SetBool(edge, true);
				rAp6 source = (rAp6)auxNodes.Get(edge.Source);
				rAp6 target = (rAp6)auxNodes.Get(edge.Target);
				// Downward weight sums the source's out-edges and the target's in-edges; upward
				// weight sums the opposite pair. The new edge points target-to-source only when
				// downward weight is strictly larger.
				double downwardWeight = 0.0;
				double upwardWeight = 0.0;
				fqJR sourceCursor = source.QApv();
				while (sourceCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge sourceEdge = sourceCursor.SjnK;
					if (sourceEdge.Source != source)
					{
						upwardWeight += edgeWeights.GetInt(sourceEdge);
					}
					else
					{
						downwardWeight += edgeWeights.GetInt(sourceEdge);
					}
					sourceCursor.fj57();
				}
				fqJR targetCursor = target.QApv();
				while (targetCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge targetEdge = targetCursor.SjnK;
					if (targetEdge.Source != target)
					{
						downwardWeight += edgeWeights.GetInt(targetEdge);
					}
					else
					{
						upwardWeight += edgeWeights.GetInt(targetEdge);
					}
					targetCursor.fj57();
				}
				zaldaNia.Algorithms.Edge separatingEdge;
				if (downwardWeight > upwardWeight)
				{
					separatingEdge = auxGraph.fjbV(target, source);
				}
				else
				{
					separatingEdge = auxGraph.fjbV(source, target);
				}
				fixedEdges.SetBool(separatingEdge, true);
				minLengths.SetInt(separatingEdge, 1);
				edgeWeights.SetInt(separatingEdge, 1);
				unresolvedCursor.fj57();
			}
			// Edges marked in separatingEdges read 1 and all others vAmy() + 1. For each edge
			// ElLC.b returns under those values, an opposite fixed edge of length 1 is added.
			int markedWeight = 1;
			int otherWeight = auxGraph.vAmy() + 1;
			IDataProvider weights = new mq2m.MarkedEdgeValueProvider(separatingEdges, markedWeight, otherWeight);
			fqJR reversedCursor = ElLC.b((zaldaNia.Algorithms.Graph)auxGraph, weights).thhs();
			while (reversedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge reversed = reversedCursor.SjnK;
				zaldaNia.Algorithms.Edge opposite = auxGraph.fjbV(reversed.Target, reversed.Source);
				fixedEdges.SetBool(opposite, true);
				minLengths.SetInt(opposite, 1);
				edgeWeights.SetInt(opposite, 1);
				reversedCursor.fj57();
			}
		}

		/// <summary>
		/// Each undirected edge for which gAy7() is false, and whose ends lie in different aux
		/// nodes, gets an edge node. Its two edges are marked fixed, so GetLayerRange ignores them.
		/// </summary>
		private Cqsf CreateEdgeNodes(LqyC graph, Phhn undirectedEdges, XqXT fixedEdges)
		{
			Cqsf edgeNodes = new Cqsf();
			fqJR edgeCursor = undirectedEdges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (!edge.gAy7())
				{
					rAp6 edgeNode = this.CreateEdgeNode(edge);
					if (edgeNode != null)
					{
						edgeNodes.Add(edgeNode);
						fqJR nodeEdgeCursor = edgeNode.QApv();
						while (nodeEdgeCursor.vj5N())
						{
							fixedEdges.SetBool(nodeEdgeCursor.SjnK, true);
							nodeEdgeCursor.fj57();
						}
					}
				}
				edgeCursor.fj57();
			}
			return edgeNodes;
		}

		/// <summary>
		/// Negative extra weights become 0. Without the Xq22 provider every edge weighs 1.
		/// </summary>
		private int GetEdgeWeight(zaldaNia.Algorithms.Edge edge)
		{
			int result;
			if (additionalWeights != null)
			{
				result = Math.Max(0, additionalWeights.GetInt(edge));
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Returns null when both ends share an aux node. Otherwise it creates a node with edges to
		/// both ends at minimum length 0, so it may share a layer with either end, and both edges
		/// carry the edge's weight.
		/// </summary>
		private rAp6 CreateEdgeNode(zaldaNia.Algorithms.Edge edge)
		{
			rAp6 source = (rAp6)auxNodes.Get(edge.Source);
			rAp6 target = (rAp6)auxNodes.Get(edge.Target);
			rAp6 result;
			if (source == target)
			{
				result = null;
			}
			else
			{
				rAp6 edgeNode = auxGraph.tjbA();
				edgeOfNode.Set(edgeNode, edge);
				int weight = this.GetEdgeWeight(edge);
				zaldaNia.Algorithms.Edge toSource = auxGraph.fjbV(edgeNode, source);
				edgeWeights.SetInt(toSource, weight);
				minLengths.SetInt(toSource, 0);
				zaldaNia.Algorithms.Edge toTarget = auxGraph.fjbV(edgeNode, target);
				edgeWeights.SetInt(toTarget, weight);
				minLengths.SetInt(toTarget, 0);
				result = edgeNode;
			}
			return result;
		}

		/// <summary>
		/// A Redirected edge reads its value through the edge returned by Yjgo(). A missing
		/// provider counts every edge as 1.0.
		/// </summary>
		private static double GetEdgeValue(zaldaNia.Algorithms.Edge edge, pVhg layoutData, IDataProvider values)
		{
			double result;
			if (values != null)
			{
				EqhX edgeData = layoutData.Ajgf(edge);
				if (edgeData.Wjg7 == EdgeDataType.Redirected)
				{
					result = values.GetDouble(edgeData.Yjgo());
				}
				else
				{
					result = values.GetDouble(edge);
				}
			}
			else
			{
				result = 1.0;
			}
			return result;
		}

		private Phhn CreateAuxiliaryEdges(LqyC graph, IDataProvider incrementalNodes, pVhg layoutData)
		{
			Phhn undirectedEdges = new Phhn();
			XqXT costs = uhOT.ahOd();
			double maxValue = 0.0;
			// The largest absolute value scales the costs below. It is read only when the
			// rlDQ.sl8H provider exists.
			IDataProvider edgeValues = graph.ijb7(rlDQ.sl8H);
			if (edgeValues != null)
			{
				fqJR valueCursor = graph.Cjbp();
				while (valueCursor.vj5N())
				{
					maxValue = Math.Max(maxValue, Math.Abs(GetEdgeValue(valueCursor.SjnK, layoutData, edgeValues)));
					valueCursor.fj57();
				}
			}
			// Existing aux edges start at vAmy() × 1000, above any cost scaled from values, which
			// reach at most 1000 here.
			int zeroCost = 0;
			int scale = 1000;
			int defaultCost = graph.vAmy() * scale;
			fqJR auxCursor = auxGraph.Cjbp();
			while (auxCursor.vj5N())
			{
				costs.SetInt(auxCursor.SjnK, defaultCost);
				auxCursor.fj57();
			}
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				// Only edges with at least one new end are turned into aux edges.
				if (incrementalNodes.GetBool(edge.Source) || incrementalNodes.GetBool(edge.Target))
				{
					double value = edgeValues == null ? 0.0 : GetEdgeValue(edge, layoutData, edgeValues);
					rAp6 source = (rAp6)auxNodes.Get(edge.Source);
					rAp6 target = (rAp6)auxNodes.Get(edge.Target);
					if (source != target)
					{
						// An edge touching topNode or bottomNode always points away from top or
						// into bottom, whatever the sign of its value. A zero value makes it
						// undirected instead.
						bool boundaryEdge = source == topNode || target == bottomNode;
						if (boundaryEdge || source == bottomNode || target == topNode)
						{
							if (value != 0.0)
							{
								zaldaNia.Algorithms.Edge auxEdge;
								if (boundaryEdge)
								{
									auxEdge = auxGraph.fjbV(source, target);
								}
								else
								{
									auxEdge = auxGraph.fjbV(target, source);
								}
								minLengths.SetInt(auxEdge, 1);
								edgeWeights.SetInt(auxEdge, 1);
								costs.SetInt(auxEdge, defaultCost);
							}
							else
							{
								undirectedEdges.Add(edge);
							}
						}
						else if (value == 0.0)
						{
							EqhX edgeData = layoutData.Ajgf(edge);
							sbyte sourceDirection = GetDirection(edgeData, true);
							sbyte targetDirection = GetDirection(edgeData, false);
							zaldaNia.Algorithms.Edge auxEdge = null;
							// Port directions decide the edge. Source side 1 with target side 0 or
							// 2, or source side 2 with target side 1, gives target-to-source; the
							// mirror cases give source-to-target. Pairs (1,0), (0,1) and (2,2) add
							// no edge. The graph edge stays undirected in every case.
							if ((sourceDirection == 1 && targetDirection != 0) || (sourceDirection == 2 && targetDirection == 1))
							{
								auxEdge = auxGraph.fjbV(target, source);
							}
							else if ((sourceDirection == 0 && targetDirection != 1) || (sourceDirection == 2 && targetDirection == 0))
							{
								auxEdge = auxGraph.fjbV(source, target);
							}
							if (auxEdge != null)
							{
								minLengths.SetInt(auxEdge, 1);
								edgeWeights.SetInt(auxEdge, 1);
								costs.SetInt(auxEdge, zeroCost);
							}
							undirectedEdges.Add(edge);
						}
						else
						{
							zaldaNia.Algorithms.Edge auxEdge;
							// A negative value reverses the edge. With a maximum of 4, a value of
							// −2 gives an edge from target to source costing Math.Ceiling(1000 × 2
							// / 4) = 500 before gqw7.a.
							if (value < 0.0)
							{
								auxEdge = auxGraph.fjbV(target, source);
							}
							else
							{
								auxEdge = auxGraph.fjbV(source, target);
							}
							minLengths.SetInt(auxEdge, 1);
							edgeWeights.SetInt(auxEdge, 1);
							int cost = gqw7.a(Math.Ceiling(scale * Math.Abs(value) / maxValue));
							costs.SetInt(auxEdge, cost);
						}
					}
				}
				edgeCursor.fj57();
			}
			// For each edge ElLC.b returns under these costs, an opposite edge of length 1 is
			// added, except for edges where gAy7() holds.
			fqJR reversedCursor = ElLC.b((zaldaNia.Algorithms.Graph)auxGraph, (IDataProvider)costs).thhs();
			while (reversedCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge reversed = reversedCursor.SjnK;
				if (!reversed.gAy7())
				{
					zaldaNia.Algorithms.Edge opposite = auxGraph.fjbV(reversed.Target, reversed.Source);
					minLengths.SetInt(opposite, 1);
					edgeWeights.SetInt(opposite, 1);
				}
				reversedCursor.fj57();
			}
			return undirectedEdges;
		}

		/// <summary>
		/// Returns 2 when candidates is null or mqf8.b holds, when any candidate is neither JjIa
		/// nor XjI8, or when the BjIn values differ. Otherwise it returns 1 if (direction == 1)
		/// equals sourceSide, else 0. All BjIn at 1 gives 1 on the source side and 0 on the target
		/// side.
		/// </summary>
		private static sbyte GetDirection(ICollection<object> candidates, bool sourceSide)
		{
			if (candidates == null || mqf8.b<object>(candidates))
			{
				return 2;
			}
			sbyte direction = -1;
			IIterator cursor = mqf8.c<object>(candidates);
			while (cursor.HasNext())
			{
				Jlly candidate = ((LllN)cursor.Next()).ijIg();
				if (!candidate.JjIa() && !candidate.XjI8())
				{
					return 2;
				}
				if (direction != -1 && direction != (sbyte)candidate.BjIn())
				{
					return 2;
				}
				direction = (sbyte)candidate.BjIn();
			}
			if ((direction == 1) != sourceSide)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// JjIa gives 1 on the source side and 0 on the target side, XjI8 gives the reverse, and
		/// anything else, including null, gives 2.
		/// </summary>
		private static sbyte GetDirection(Jlly candidate, bool sourceSide)
		{
			sbyte result;
			if (candidate != null)
			{
				if (candidate.JjIa())
				{
					result = (sbyte)(sourceSide ? 1 : 0);
				}
				else if (candidate.XjI8())
				{
					result = (sbyte)(sourceSide ? 0 : 1);
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 2;
			}
			return result;
		}

		/// <summary>
		/// A single candidate from yjt7 or yjtk takes precedence over the collections from Oj7z or
		/// rjkA.
		/// </summary>
		private static sbyte GetDirection(EqhX edgeData, bool sourceSide)
		{
			sbyte result;
			if (!sourceSide)
			{
				Jlly targetCandidate = edgeData.yjtk();
				if (targetCandidate != null)
				{
					result = GetDirection(targetCandidate, false);
				}
				else
				{
					result = GetDirection(edgeData.rjkA(), false);
				}
			}
			else
			{
				Jlly sourceCandidate = edgeData.yjt7();
				if (sourceCandidate != null)
				{
					result = GetDirection(sourceCandidate, true);
				}
				else
				{
					result = GetDirection(edgeData.Oj7z(), true);
				}
			}
			return result;
		}

		/// <summary>
		/// Layers each aux component separately, as LayerAuxiliaryGraph does, and copies each aux
		/// node's layer to its members. Excluded members keep whatever nodeLayers held before.
		/// Nodes without a member list, such as edge nodes, are skipped.
		/// </summary>
		private int AssignLayers(LqyC graph, NqCc nodeLayers, NqCc auxLayers, NqCc excludedNodes)
		{
			NqCc components = auxGraph.IjbT();
			int componentCount = AhRC.qhRt(auxGraph, components);
			GhOA hider = new GhOA(auxGraph, components);
			int layerCount = 0;
			int component = 0;
			while (component < componentCount)
			{
				hider.OY6v((object)component);
				layerCount = Math.Max(layerCount, ohYl.JhYh(auxGraph, auxLayers, edgeWeights, minLengths, long.MaxValue));
				gqJh nodeCursor = auxGraph.Vjbm();
				while (nodeCursor.vj5N())
				{
					rAp6 auxNode = nodeCursor.qjnJ;
					int layer = auxLayers.GetInt(auxNode);
					Cqsf groupMembers = (Cqsf)memberSets.Get(auxNode);
					if (groupMembers != null)
					{
						gqJh memberCursor = groupMembers.iqsw();
						while (memberCursor.vj5N())
						{
							rAp6 member = memberCursor.qjnJ;
							if (excludedNodes == null || !excludedNodes.GetBool(member))
							{
								nodeLayers.SetInt(member, layer);
							}
							memberCursor.fj57();
						}
					}
					nodeCursor.fj57();
				}
				component++;
			}
			auxGraph.Djb6(components);
			hider.xY6i();
			return layerCount;
		}

		private int RunCoreLayerer(LqyC graph, TVhJ layers, pVhg layoutData)
		{
			int result;
			// With a fallback set and an olfl or Jlt4 core, XY3j holds the fallback during the
			// call and is set to this instance afterwards, whatever it held before.
			if (fallbackLayerer != null && coreLayerer is olfl)
			{
				((olfl)coreLayerer).XY3j = fallbackLayerer;
				coreLayerer.qjrj(graph, layers, layoutData);
				((olfl)coreLayerer).XY3j = this;
				result = layers.Size();
			}
			else if (fallbackLayerer != null && coreLayerer is Jlt4)
			{
				((Jlt4)coreLayerer).XY3j = fallbackLayerer;
				coreLayerer.qjrj(graph, layers, layoutData);
				((Jlt4)coreLayerer).XY3j = this;
				result = layers.Size();
			}
			else if (coreLayerer is olfl)
			{
				coreLayerer.qjrj(graph, layers, layoutData);
				result = layers.Size();
			}
			else
			{
				// Any other core layerer is wrapped in a new olfl before running.
				new olfl(coreLayerer).qjrj(graph, layers, layoutData);
				result = layers.Size();
			}
			return result;
		}

		protected virtual void c()
		{
			// Throws ArgumentException when ihRE.fhRe returns false for the aux graph.
			bool flag = !ihRE.fhRe(auxGraph);
			if (flag)
			{
				throw new System.ArgumentException("Circular constraints detected");
			}
		}

		/// <summary>
		/// Reports constraints when TlzK.qlzC is non-null, when any edge value is at most 0 or
		/// differs from the value of graph.uApV, or when any node, or its group id, has a
		/// constraint list. Values 1, 1, 1 pass; 1 and 2 do not.
		/// </summary>
		private bool HasLayeringConstraints(LqyC graph, pVhg layoutData)
		{
			if (TlzK.qlzC(graph) != null)
			{
				return true;
			}
			IDataProvider edgeValues = graph.ijb7(rlDQ.sl8H);
			if (edgeValues != null && graph.vAmy() > 0)
			{
				double firstValue = GetEdgeValue(graph.uApV, layoutData, edgeValues);
				fqJR edgeCursor = graph.Cjbp();
				while (edgeCursor.vj5N())
				{
					double value = GetEdgeValue(edgeCursor.SjnK, layoutData, edgeValues);
					if (value <= 0.0 || value != firstValue)
					{
						return true;
					}
					edgeCursor.fj57();
				}
			}
			if (constraintMap == null)
			{
				return false;
			}
			IDataProvider groupIds = graph.ijb7(ElHJ.FlHK);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				object key = null;
				if (groupIds != null)
				{
					key = groupIds.Get(node);
				}
				if (key == null)
				{
					key = node;
				}
				if ((qqOh)constraintMap.Get(key) != null)
				{
					return true;
				}
				nodeCursor.fj57();
			}
			return false;
		}

		/// <summary>
		/// A forward path of positive length means first lies strictly above second, so nothing may
		/// merge; length 0 returns the path. Otherwise the reverse direction is tried. With no path
		/// either way, only the two nodes are returned.
		/// </summary>
		private Cqsf FindMergePath(rAp6 first, rAp6 second)
		{
			if (first == null || second == null || first == second)
			{
				return null;
			}
			Cqsf path = new Cqsf();
			int distance = FindLongestPath((zaldaNia.Algorithms.Graph)auxGraph, first, second, (IDataProvider)minLengths, path);
			if (!path.kqOp())
			{
				if (distance > 0)
				{
					return null;
				}
				return path;
			}
			int reverseDistance = FindLongestPath((zaldaNia.Algorithms.Graph)auxGraph, second, first, (IDataProvider)minLengths, path);
			if (path.kqOp())
			{
				path.Add(first);
				path.Add(second);
				return path;
			}
			if (reverseDistance <= 0)
			{
				return path;
			}
			return null;
		}

		/// <summary>
		/// Walks the nodes from khjP.HhjY in order, starting at start, and relaxes out-edges so
		/// that the largest summed length wins. A node counts as reached once its distance is
		/// non-negative. Reaching end rebuilds the path through predecessors, adding each node at
		/// the front, and returns the distance; an unreached end returns 0.
		/// </summary>
		private static int FindLongestPath(zaldaNia.Algorithms.Graph graph, rAp6 start, rAp6 end, IDataProvider lengths, Cqsf path)
		{
			path.Clear();
			int[] distances = new int[graph.qAm8()];
			Mqfm.b(distances, -1);
			distances[start.mApJ()] = 0;
			rAp6[] predecessors = new rAp6[graph.qAm8()];
			gqJh orderCursor = khjP.HhjY(graph).iqsw();
			while (orderCursor.vj5N())
			{
				if (orderCursor.qjnJ == start)
				{
					break;
				}
				orderCursor.fj57();
			}
			while (orderCursor.vj5N())
			{
				rAp6 node = orderCursor.qjnJ;
				if (distances[node.mApJ()] >= 0)
				{
					if (node == end)
					{
						rAp6 pathNode = end;
						while (pathNode != null)
						{
							path.bqOR(pathNode);
							pathNode = predecessors[pathNode.mApJ()];
						}
						return distances[node.mApJ()];
					}
					fqJR edgeCursor = node.BApE(null);
					while (edgeCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
						int targetIndex = edge.Target.mApJ();
						if (predecessors[targetIndex] == null || distances[node.mApJ()] + lengths.GetInt(edge) > distances[targetIndex])
						{
							predecessors[targetIndex] = node;
							distances[targetIndex] = distances[node.mApJ()] + lengths.GetInt(edge);
						}
						edgeCursor.fj57();
					}
				}
				else if (node == end)
				{
					return 0;
				}
				orderCursor.fj57();
			}
			return 0;
		}

		private void AddLayerConstraints(LqyC graph, IDataProvider layerKinds, IDataProvider layerEdges)
		{
			IDataProvider groupIds = graph.ijb7(ElHJ.FlHK);
			topNode = auxGraph.tjbA();
			memberSets.Set(topNode, new Cqsf());
			bottomNode = auxGraph.tjbA();
			memberSets.Set(bottomNode, new Cqsf());
			TlzK layerConstraints = TlzK.qlzC(graph);
			rAp6[] bandNodes;
			int lastBand;
			// With one band or none, top and bottom are joined at length 0. With three bands the
			// chain is top, two middle nodes and bottom, with each link at length 1 and weight 0.
			if (layerConstraints == null || layerConstraints.eYFs().Count <= 1)
			{
				bandNodes = new rAp6[2];
				bandNodes[0] = topNode;
				bandNodes[1] = bottomNode;
				zaldaNia.Algorithms.Edge bandEdge = auxGraph.fjbV(bandNodes[0], bandNodes[1]);
				minLengths.SetInt(bandEdge, 0);
				edgeWeights.SetInt(bandEdge, 0);
				lastBand = 1;
			}
			else
			{
				lastBand = layerConstraints.eYFs().Count;
				bandNodes = new rAp6[lastBand + 1];
				bandNodes[0] = topNode;
				bandNodes[lastBand] = bottomNode;
				for (int band = 1; band < lastBand; band++)
				{
					bandNodes[band] = auxGraph.tjbA();
					zaldaNia.Algorithms.Edge bandEdge = auxGraph.fjbV(bandNodes[band - 1], bandNodes[band]);
					minLengths.SetInt(bandEdge, 1);
					edgeWeights.SetInt(bandEdge, 0);
				}
				zaldaNia.Algorithms.Edge lastEdge = auxGraph.fjbV(bandNodes[lastBand - 1], bandNodes[lastBand]);
				minLengths.SetInt(lastEdge, 1);
				edgeWeights.SetInt(lastEdge, 0);
			}
			qqOh sameLayerConstraints = new qqOh();
			qqOh orderConstraints = new qqOh();
			NqCc bandOf = uhOT.chOk();
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				int kind = layerKinds.GetInt(node);
				rAp6 auxNode = this.GetAuxNode(node);
				Fq1H bandRange = Fq1H.a(node, graph);
				bandOf.SetInt(auxNode, bandRange.b());
				// Each node hangs below band node bandRange.b() and above bandRange.a() + 1, with
				// length 1 except at the chain's ends. With b() = 1 and a() = 1 in three bands, it
				// lies strictly between the two middle nodes.
				rAp6 upper = bandNodes[bandRange.b()];
				if (upper != auxNode)
				{
					zaldaNia.Algorithms.Edge upperEdge = auxGraph.fjbV(upper, auxNode);
					minLengths.SetInt(upperEdge, bandRange.b() != 0 ? 1 : 0);
					edgeWeights.SetInt(upperEdge, 0);
				}
				rAp6 lower = bandNodes[bandRange.a() + 1];
				if (lower != auxNode)
				{
					zaldaNia.Algorithms.Edge lowerEdge = auxGraph.fjbV(auxNode, lower);
					minLengths.SetInt(lowerEdge, bandRange.a() != bandNodes.Length - 2 ? 1 : 0);
					edgeWeights.SetInt(lowerEdge, 0);
				}
				kq0M topConstraint = null;
				kq0M bottomConstraint = null;
				object key = null;
				if (groupIds != null)
				{
					key = groupIds.Get(node);
				}
				if (key == null)
				{
					key = node;
				}
				if (constraintMap != null)
				{
					qqOh constraints = (qqOh)constraintMap.Get(key);
					if (constraints != null)
					{
						WVYw constraintCursor = constraints.Cursor();
						while (constraintCursor.vj5N())
						{
							object current = constraintCursor.sj55;
							if (current is kq0M)
							{
								kq0M constraint = (kq0M)current;
								sbyte type = constraint.b();
								// Types 0, −1 and 1 pair this node with the representative of
								// constraint.c(). They are kept only when one of the two has kind
								// 0 and the band ranges allow the relation: overlap for 0, and
								// ordered bounds for −1 and 1.
								if (type == 0 || type == -1 || type == 1)
								{
									if (representatives.get_Item(constraint.c()) != null)
									{
										rAp6 other = (rAp6)representatives.get_Item(constraint.c());
										if (layerKinds.GetInt(other) == 0 || kind == 0)
										{
											Fq1H otherRange = Fq1H.a(other, graph);
											if (type == 0)
											{
												int lowestBand = Math.Max(bandRange.b(), otherRange.b());
												int highestBand = Math.Min(bandRange.a(), otherRange.a());
												if (lowestBand <= highestBand)
												{
													sameLayerConstraints.Add(new mq2m.ConstraintEntry(node, constraint));
												}
											}
											else if (type == -1)
											{
												if (otherRange.b() <= bandRange.a())
												{
													orderConstraints.Add(new mq2m.ConstraintEntry(node, constraint));
												}
											}
											else if (bandRange.a() <= otherRange.a())
											{
												orderConstraints.Add(new mq2m.ConstraintEntry(node, constraint));
											}
										}
									}
								}
								else if (type == 2)
								{
									// Types 2 and −2 pick the heaviest YjL0 top or bottom
									// candidate. They apply only to nodes whose kind allows that
									// boundary and whose band range reaches it.
									if ((kind == 0 || kind == 2 || kind == 4) && bandRange.b() == 0)
									{
										if (topConstraint == null || topConstraint.YjL0() < constraint.YjL0())
										{
											topConstraint = constraint;
										}
									}
								}
								else if (type == -2)
								{
									if ((kind == 0 || kind == 3 || kind == 4) && bandRange.a() == lastBand - 1)
									{
										if (bottomConstraint == null || bottomConstraint.YjL0() < constraint.YjL0())
										{
											bottomConstraint = constraint;
										}
									}
								}
							}
							constraintCursor.fj57();
						}
						if ((bottomConstraint == null || auxNode != topNode) && (topConstraint == null || auxNode != bottomNode))
						{
							Cqsf groupMembers = (Cqsf)memberSets.Get(auxNode);
							rAp6 mergedInto = null;
							if (topConstraint != null || bottomConstraint != null)
							{
								// The node joins top when its top weight is strictly larger than
								// its bottom weight, and otherwise joins bottom. Its members move
								// into the boundary's list.
								bool toTop = topConstraint != null && (bottomConstraint == null || topConstraint.YjL0() > bottomConstraint.YjL0());
								rAp6 boundary = toTop ? topNode : bottomNode;
								Cqsf boundaryMembers = (Cqsf)memberSets.Get(boundary);
								if (groupMembers != boundaryMembers)
								{
									if (groupMembers != null)
									{
										gqJh memberCursor = groupMembers.iqsw();
										while (memberCursor.vj5N())
										{
											rAp6 member = memberCursor.qjnJ;
											boundaryMembers.Add(member);
											auxNodes.Set(member, boundary);
											memberCursor.fj57();
										}
									}
									mergedInto = boundary;
								}
							}
							if (mergedInto != null)
							{
								// For an existing layer node, its layer-chain edges are moved onto
								// the boundary so the chain stays connected after the node is
								// removed.
								if (kind != 0)
								{
									fqJR edgeCursor = auxNode.QApv();
									while (edgeCursor.vj5N())
									{
										zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
										if (layerEdges.GetBool(edge))
										{
											rAp6 newSource = edge.Source == auxNode ? mergedInto : edge.Source;
											rAp6 newTarget = edge.Source == auxNode ? edge.Target : mergedInto;
											auxGraph.xjbG(edge, newSource, newTarget);
										}
										edgeCursor.fj57();
									}
								}
								auxGraph.ejbq(auxNode);
							}
						}
					}
				}
				nodeCursor.fj57();
			}
			if (!orderConstraints.kqOp())
			{
				XqXT constraintWeights = uhOT.ahOd();
				int maxWeight = 1;
				WVYw entryCursor = orderConstraints.Cursor();
				while (entryCursor.vj5N())
				{
					mq2m.ConstraintEntry entry = (mq2m.ConstraintEntry)entryCursor.sj55;
					rAp6 auxNode = this.GetAuxNode(entry.Node);
					rAp6 other = (rAp6)representatives.get_Item(entry.Constraint.c());
					rAp6 otherAux = this.GetAuxNode(other);
					if (auxNode != otherAux && otherAux != null)
					{
						zaldaNia.Algorithms.Edge constraintEdge = null;
						// −1 gives an edge from this node to the other and 1 the reverse. Its
						// minimum length is constraint.d() plus the band distance, and its weight
						// is constraint.a().
						if (entry.Direction() == -1)
						{
							constraintEdge = auxGraph.fjbV(auxNode, otherAux);
						}
						else if (entry.Direction() == 1)
						{
							constraintEdge = auxGraph.fjbV(otherAux, auxNode);
						}
						if (constraintEdge != null)
						{
							constraintWeights.SetInt(constraintEdge, entry.Weight());
							maxWeight = Math.Max(maxWeight, entry.Weight());
							int bandDistance = Math.Abs(bandOf.GetInt(auxNode) - bandOf.GetInt(otherAux));
							minLengths.SetInt(constraintEdge, entry.Constraint.d() + bandDistance);
							edgeWeights.SetInt(constraintEdge, entry.Constraint.a());
						}
					}
					entryCursor.fj57();
				}
				// Every unweighted aux edge gets maxWeight × (vAmy() + 1). With a largest weight
				// of 5 and 9 aux edges, that is 50. The return value of ElLC.b is not read.
				maxWeight *= auxGraph.vAmy() + 1;
				fqJR weightCursor = auxGraph.Cjbp();
				while (weightCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = weightCursor.SjnK;
					if (constraintWeights.GetInt(edge) == 0)
					{
						constraintWeights.SetInt(edge, maxWeight);
					}
					weightCursor.fj57();
				}
				ElLC.b((zaldaNia.Algorithms.Graph)auxGraph, (IDataProvider)constraintWeights);
			}
			if (sameLayerConstraints.kqOp())
			{
				return;
			}
			// Same-layer constraints are handled heaviest first. Each one merges every node on the
			// path found into the constrained node's aux node, and ElLC.b runs after each merge.
			sameLayerConstraints.iqOg(new mq2m.WeightComparer());
			WVYw sameLayerCursor = sameLayerConstraints.Cursor();
			while (sameLayerCursor.vj5N())
			{
				mq2m.ConstraintEntry entry = (mq2m.ConstraintEntry)sameLayerCursor.sj55;
				rAp6 auxNode = this.GetAuxNode(entry.Node);
				rAp6 other = (rAp6)representatives.get_Item(entry.Constraint.c());
				rAp6 otherAux = this.GetAuxNode(other);
				Cqsf path = this.FindMergePath(auxNode, otherAux);
				if (path != null)
				{
					gqJh pathCursor = path.iqsw();
					while (pathCursor.vj5N())
					{
						if (pathCursor.qjnJ != auxNode)
						{
							this.MergeNodes(auxNode, pathCursor.qjnJ);
						}
						pathCursor.fj57();
					}
					ElLC.b((zaldaNia.Algorithms.Graph)auxGraph, (IDataProvider)null);
				}
				sameLayerCursor.fj57();
			}
		}

		/// <summary>
		/// Edge lists are copied into a Phhn before the edges are redirected, because redirecting
		/// changes the lists being walked. top and bottom follow a merged boundary node.
		/// </summary>
		private void MergeNodes(rAp6 target, rAp6 merged)
		{
			fqJR outCursor = new Phhn(merged.BApE(null)).thhs();
			while (outCursor.vj5N())
			{
				auxGraph.xjbG(outCursor.SjnK, target, outCursor.SjnK.Target);
				outCursor.fj57();
			}
			fqJR inCursor = new Phhn(merged.mApB(null)).thhs();
			while (inCursor.vj5N())
			{
				auxGraph.xjbG(inCursor.SjnK, inCursor.SjnK.Source, target);
				inCursor.fj57();
			}
			Cqsf targetMembers = (Cqsf)memberSets.Get(target);
			Cqsf mergedMembers = (Cqsf)memberSets.Get(merged);
			if (targetMembers != null && mergedMembers != null)
			{
				gqJh memberCursor = mergedMembers.iqsw();
				while (memberCursor.vj5N())
				{
					rAp6 member = memberCursor.qjnJ;
					targetMembers.Add(member);
					auxNodes.Set(member, target);
					memberCursor.fj57();
				}
			}
			if (merged == bottomNode)
			{
				bottomNode = target;
			}
			if (merged == topNode)
			{
				topNode = target;
			}
			auxGraph.ejbq(merged);
		}

		/// <summary>
		/// Creates an aux node with a one-member list for a node that has none yet. A null node
		/// gives null.
		/// </summary>
		private rAp6 GetAuxNode(rAp6 node)
		{
			rAp6 result;
			if (node != null)
			{
				rAp6 auxNode = (rAp6)auxNodes.Get(node);
				if (auxNode != null)
				{
					result = auxNode;
				}
				else
				{
					auxNode = auxGraph.tjbA();
					auxNodes.Set(node, auxNode);
					Cqsf groupMembers = new Cqsf();
					groupMembers.Add(node);
					memberSets.Set(auxNode, groupMembers);
					result = auxNode;
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Supplies integer values per edge: marked edges read markedValue and every other edge
		/// reads otherValue.
		/// </summary>
		private sealed class MarkedEdgeValueProvider : DataProviderBase
		{
			private readonly XqXT markedEdges;

			private readonly int markedValue;

			private readonly int otherValue;

			public MarkedEdgeValueProvider(XqXT marked, int valueForMarked, int valueForOthers)
			{
				markedEdges = marked;
				markedValue = valueForMarked;
				otherValue = valueForOthers;
			}

			public override int GetInt(object edge)
			{
				return markedEdges.GetBool(edge) ? markedValue : otherValue;
			}
		}

		/// <summary>
		/// Sorts entries by YjL0 in descending order, with equal weights comparing as 0.
		/// </summary>
		private sealed class WeightComparer : System.Collections.Generic.IComparer<object>
		{
			public int Compare(object first, object second)
			{
				mq2m.ConstraintEntry firstEntry = (mq2m.ConstraintEntry)first;
				mq2m.ConstraintEntry secondEntry = (mq2m.ConstraintEntry)second;
				int result;
				if (firstEntry.Weight() > secondEntry.Weight())
				{
					result = -1;
				}
				else if (firstEntry.Weight() < secondEntry.Weight())
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Pairs a graph node with one of its constraints. Direction and Weight read the
		/// constraint's b() and YjL0().
		/// </summary>
		private class ConstraintEntry
		{
			internal rAp6 Node;

			internal kq0M Constraint;

			internal ConstraintEntry(rAp6 node, kq0M constraint)
			{
				Node = node;
				Constraint = constraint;
			}

			internal virtual sbyte Direction()
			{
				return Constraint.b();
			}

			internal virtual int Weight()
			{
				return Constraint.YjL0();
			}
		}
	}
}
