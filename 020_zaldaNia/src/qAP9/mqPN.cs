/*
 * Maintains an auxiliary graph of before/after constraints between nodes of a layered graph and
 * uses it to answer ordering questions, assign layer ranges and reorder layers. hjtZ builds a new
 * SequenceGraph from grouping and layout data and saves the active one; Wjtw merges the new graph
 * back into the saved one. fjts throws while such a saved graph is pending. MjtD and Ijt8 read the
 * active graph's ranks and reachability. ijtI and Fjtf add node sequences as temporary edges,
 * break any cycle this causes by weighted edge removal, and order nodes by the new ranks.
 */
using System;
using System.Collections.Generic;

namespace qAP9
{
	internal class mqPN : vqP2, AqPJ
	{
		/// <summary>
		/// Passed to each SequenceGraph; when true, Build leaves edges between nodes of different
		/// groups where they are instead of moving them onto group ancestors.
		/// </summary>
		private readonly bool skipGroupMerge;
		/// <summary>
		/// Chooses how SequenceGraph.IsReachable answers: from a full boolean matrix, or from
		/// per-node lists of reachable same-layer indices.
		/// </summary>
		private readonly bool useReachabilityMatrix;
		/// <summary>
		/// The active sequence graph. It is null before hjtZ and after fjts; then MjtD and ijtI
		/// return early and Ijt8 and Fjtf throw.
		/// </summary>
		private SequenceGraph constraints;
		/// <summary>
		/// The sequence graph that was active when hjtZ last ran. Wjtw merges the active graph into
		/// it and clears this field, and fjts refuses to run while it is set.
		/// </summary>
		private SequenceGraph outerConstraints;
		/// <summary>
		/// Obtained from the graph in hjtZ; when its nYq9() is true, CanContinue reports false and
		/// ApplyConstraints stops rebuilding.
		/// </summary>
		private khli abortHandler;
		/// <summary>
		/// Value of gqw7.d() taken in a(long); CanContinue measures elapsed time against it.
		/// </summary>
		private long startTime;
		/// <summary>
		/// Read only for incremental ApplyConstraints calls: when new sequences create a cycle, it
		/// decides whether they are rebuilt as all-pairs edges or kept as consecutive edges.
		/// </summary>
		private bool rebuildAllEdges;
		/// <summary>
		/// Edge groups handed to SequenceGraph so that CollectChain can trace a bend node back to
		/// the leaf edges of its chain.
		/// </summary>
		private UqR5 edgeChains;
		/// <summary>
		/// long.MaxValue means no time limit; CanContinue checks for it before reading the clock.
		/// </summary>
		private long maximumDuration = long.MaxValue;

		internal mqPN(bool rebuildAll, bool skipMerge, bool useMatrix, UqR5 chains)
		{
			this.rebuildAllEdges = rebuildAll;
			this.skipGroupMerge = skipMerge;
			this.useReachabilityMatrix = useMatrix;
			this.edgeChains = chains;
		}

		/// <summary>
		/// Sets a time budget for later ApplyConstraints calls. The start point is taken now, so
		/// the budget counts from this call, not from hjtZ.
		/// </summary>
		internal virtual void a(long duration)
		{
			maximumDuration = duration;
			startTime = gqw7.d();
		}

		/// <summary>
		/// Throws if an hjtZ was not matched by Wjtw, since the saved outer graph would otherwise
		/// be dropped. Otherwise it clears the active graph and the abort handler.
		/// </summary>
		public virtual void fjts()
		{
			if (outerConstraints != null)
			{
				throw new InvalidOperationException("Internal sequence constraints not disposed.");
			}
			constraints = null;
			abortHandler = null;
		}

		/// <summary>
		/// True when the node (resolved through the FlHK proxy provider) or any edge from its
		/// QApv() enumeration (resolved through AlHC) has a non-null entry in the key map stored
		/// under NqPb. Without a grouping provider the answer is false.
		/// </summary>
		public virtual bool ijta(zaldaNia.Algorithms.Graph graph, rAp6 node)
		{
			IDataProvider groupingProvider = graph.ijb7(Lq3O.Hq31);
			if (groupingProvider != null)
			{
				IDictionary<object, object> nodeMap = (IDictionary<object, object>)((zaldaNia.Algorithms.Graph)groupingProvider.Get(graph)).ijb7(vqP2.NqPb).Get(graph);
				IDataProvider proxyNodes = graph.ijb7(ElHJ.FlHK);
				object key = a((object)node, proxyNodes);
				if (nodeMap[key] != null)
				{
					return true;
				}
				IDataProvider proxyEdges = graph.ijb7(ElHJ.AlHC);
				for (fqJR edges = node.QApv(); edges.vj5N(); edges.fj57())
				{
					object edgeKey = a((object)edges.SjnK, proxyEdges);
					if (nodeMap[edgeKey] != null)
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Returns the value map holds for item, falling back to item itself when map is null or
		/// holds null. For example, a proxied node yields its stored key and a plain node yields
		/// itself.
		/// </summary>
		public static object a(object item, IDataProvider map)
		{
			if (map != null)
			{
				object o = map.Get(item);
				return o != null ? o : item;
			}
			return item;
		}

		/// <summary>
		/// Answers whether first must come before second. Nodes without a representative, or marked
		/// Bend, impose nothing. If only one side is represented, a Last second or a First first
		/// decides it. If both are represented but neither has an Index, differing placements
		/// decide; if only one lacks an Index, the other's placement decides. Otherwise
		/// reachability from first's Index to second's decides.
		/// </summary>
		public virtual bool MjtD(zaldaNia.Algorithms.Graph graph, rAp6 first, rAp6 second)
		{
			if (constraints == null)
			{
				return false;
			}
			if (constraints.IsBend(first))
			{
				return false;
			}
			if (constraints.IsBend(second))
			{
				return false;
			}
			rAp6 firstNode = constraints.GetNode(first);
			rAp6 secondNode = constraints.GetNode(second);
			if (firstNode == null)
			{
				if (secondNode == null)
				{
					return false;
				}
				return constraints.GetInfo(secondNode).IsLast();
			}
			NodeInfo firstInfo = constraints.GetInfo(firstNode);
			if (secondNode == null)
			{
				return firstInfo.IsFirst();
			}
			NodeInfo secondInfo = constraints.GetInfo(secondNode);
			if (firstInfo.Index <= -1)
			{
				if (secondInfo.Index <= -1)
				{
					// Example: first placed 1 and second placed 0 give true; two nodes both placed
					// 2 give false.
					return firstInfo.Placement != secondInfo.Placement;
				}
				return secondInfo.IsLast();
			}
			if (secondInfo.Index <= -1)
			{
				return firstInfo.IsFirst();
			}
			// Build sets every node's Index to its mApJ() once ranking is done.
			return constraints.IsReachable(firstInfo.Index, secondInfo.Index);
		}

		/// <summary>
		/// Fills minimumLayers and layerSpans, indexed by mApJ() of nodes of graph, from a ranking
		/// of the sequence graph. A represented node gets its rank and the gap to its nearest
		/// successor's rank. Every other node gets a default range between the First and Last
		/// blocks.
		/// </summary>
		public virtual void Ijt8(zaldaNia.Algorithms.Graph graph, int[] minimumLayers, int[] layerSpans)
		{
			if (constraints == null)
			{
				throw new InvalidOperationException("SequenceConstraintSupport has not been initialized.");
			}
			zaldaNia.Algorithms.Graph sequenceGraph = constraints.graph;
			rAp6 root = constraints.root;
			int[] ranks = new int[sequenceGraph.yAmf()];
			int[] slack = new int[sequenceGraph.yAmf()];
			int maxFirstRank = int.MinValue;
			int minLastRank = int.MaxValue;
			int maxRank = int.MinValue;
			NqCc components = sequenceGraph.IjbT();
			// componentCount bounds the loop below; each component is ranked between the
			// partition's dY66 and dY60 calls.
			int componentCount = AhRC.qhRt(sequenceGraph, components);
			GhOA partition = new GhOA(sequenceGraph, components);
			NqCc rankMap = sequenceGraph.IjbT();
			// bY6B and xY6i bracket the per-component loop. rankMap is shared, so each component
			// is ranked separately but all results land in one map.
			partition.bY6B();
			for (int i = 0; i < componentCount; i++)
			{
				object component = i;
				partition.dY66(component);
				AssignRanks(sequenceGraph, rankMap);
				partition.dY60(component);
			}
			partition.xY6i();
			// Copies ranks into an array by node index and records the highest rank, which bounds
			// the slack of nodes with no successors.
			for (gqJh nodes = sequenceGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				int rank = rankMap.GetInt(nodes.qjnJ);
				ranks[nodes.qjnJ.mApJ()] = rank;
				if (maxRank < rank)
				{
					maxRank = rank;
				}
			}
			sequenceGraph.Djb6(rankMap);
			for (gqJh nodes = sequenceGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				// Without successors, limit is maxRank + 1, so slack reaches past the top rank;
				// e.g. maxRank 6 and rank 4 give slack 3.
				int limit = maxRank + 1;
				// Slack is the distance to the lowest-ranked target of the node's BApE edges; e.g.
				// rank 2 with targets at ranks 5 and 4 gives limit 4 and slack 2.
				for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
				{
					int target = edges.SjnK.Target.mApJ();
					if (limit > ranks[target])
					{
						limit = ranks[target];
					}
				}
				slack[node.mApJ()] = limit - ranks[node.mApJ()];
				NodeInfo info = constraints.GetInfo(node);
				// Tracks the highest rank among First nodes and the lowest among Last nodes; these
				// bound the range given to unconstrained nodes.
				if (info.IsFirst())
				{
					if (maxFirstRank < ranks[node.mApJ()])
					{
						maxFirstRank = ranks[node.mApJ()];
					}
				}
				else if (info.IsLast())
				{
					if (minLastRank > ranks[node.mApJ()])
					{
						minLastRank = ranks[node.mApJ()];
					}
				}
			}
			// When root.YAp5() is zero, maxFirstRank becomes -1 so the default rank is 0. When
			// root.XApW() is zero, the Last block is placed just above every rank.
			if (root.YAp5() == 0)
			{
				maxFirstRank = -1;
			}
			if (root.XApW() == 0)
			{
				minLastRank = maxRank + 1;
			}
			// Example: First nodes up to rank 1 and Last nodes from rank 5 give defaultRank 2 and
			// defaultSpan 3.
			int defaultRank = maxFirstRank + 1;
			int defaultSpan = minLastRank - defaultRank;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 representative = constraints.GetNode(nodes.qjnJ);
				// Unmapped nodes and Bend nodes take the default range instead of a sequence-graph
				// rank.
				int index = representative == null || constraints.IsBend(nodes.qjnJ) ? -1 : representative.mApJ();
				if (index <= -1)
				{
					minimumLayers[nodes.qjnJ.mApJ()] = defaultRank;
					layerSpans[nodes.qjnJ.mApJ()] = defaultSpan;
				}
				else
				{
					minimumLayers[nodes.qjnJ.mApJ()] = ranks[index];
					layerSpans[nodes.qjnJ.mApJ()] = slack[index];
				}
			}
		}

		/// <summary>
		/// Gives each node one more than the largest rank stored for the Source of any of its mApB
		/// edges, or 0 when there are none; e.g. a chain a, b, c gets 0, 1, 2. This is a
		/// longest-path ranking only if HhjY's order visits every source before the nodes it feeds.
		/// </summary>
		private static void AssignRanks(zaldaNia.Algorithms.Graph graph, NqCc rankMap)
		{
			for (gqJh nodes = khjP.HhjY(graph).iqsw(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				int rank = -1;
				for (fqJR edges = node.mApB(null); edges.vj5N(); edges.fj57())
				{
					rank = System.Math.Max(rank, rankMap.GetInt(edges.SjnK.Source));
				}
				rankMap.SetInt(node, ++rank);
			}
		}

		/// <summary>
		/// Lists each constraint edge of the sequence graph as a two-element array of its
		/// endpoints' original nodes. Pairs where either original is null or no longer in a graph
		/// are skipped. Returns Eqfc.sqfd when there is no active sequence graph.
		/// </summary>
		public virtual ICollection<object> a(zaldaNia.Algorithms.Graph graph)
		{
			if (constraints == null)
			{
				return Eqfc.sqfd;
			}
			zaldaNia.Algorithms.Graph sequenceGraph = constraints.graph;
			IList<object> list = new Lqf3(sequenceGraph.vAmy());
			for (fqJR edges = sequenceGraph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				if (constraints.IsConstraintEdge(edges.SjnK))
				{
					rAp6 source = constraints.GetInfo(edges.SjnK.Source).Original;
					rAp6 target = constraints.GetInfo(edges.SjnK.Target).Original;
					if (source != null && source.Graph != null)
					{
						if (target == null || target.Graph == null)
						{
							continue;
						}
						list.Add(new rAp6[] { source, target });
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Adds each layer's node list as a sequence. Only if that created a cycle that had to be
		/// broken does it sort every layer by the ranks ApplyConstraints stored; otherwise the
		/// layers stay as they are.
		/// </summary>
		public virtual void ijtI(zaldaNia.Algorithms.Graph graph, TVhJ layers, pVhg layoutData)
		{
			if (constraints == null)
			{
				return;
			}
			// When the jlIH provider is present, the UlIR provider is passed as the assigned
			// filter used for fixed edges.
			bool filtered = graph.ijb7(Rl8D.jlIH) != null;
			if (!ApplyConstraints(new LayerIterator(layers), null, filtered ? graph.ijb7(Rl8D.UlIR) : null, false))
			{
				return;
			}
			IComparer<object> comparer = new LayerComparer(this);
			// One buffer is reused for all layers and only grown when a larger layer appears.
			rAp6[] nodes = new rAp6[0];
			for (int i = 0, count = layers.Size(); i < count; i++)
			{
				qqOh layerNodes = layers.Hjgy(i).fj5h;
				if (nodes.Length < layerNodes.Count)
				{
					nodes = new rAp6[layerNodes.Count];
				}
				int size = 0;
				for (HhGx cell = layerNodes.kqOD; cell != null; cell = cell.ShGg())
				{
					nodes[size++] = (rAp6)cell.AhGX;
				}
				// Only the first size entries are handed to Mqfm.b with LayerComparer. They are
				// then written back into the same list cells in array order, so the list object
				// passed to Nj5A is the same one.
				Mqfm.b(nodes, 0, size, comparer);
				size = 0;
				for (HhGx cell = layerNodes.kqOD; cell != null; cell = cell.ShGg())
				{
					cell.AhGX = nodes[size++];
				}
				layers.Hjgy(i).Nj5A(layerNodes);
			}
		}

		/// <summary>
		/// Adds the given sequences to the sequence graph, reordered by order when it is given, and
		/// returns a comparer over the resulting ranks. incremental lets rebuildAllEdges decide
		/// whether to rebuild. Throws if hjtZ has not run.
		/// </summary>
		public virtual IComparer<object> Fjtf(zaldaNia.Algorithms.Graph graph, qqOh[] sequences, int[] order, bool incremental)
		{
			if (constraints == null)
			{
				throw new InvalidOperationException("SequenceConstraintSupport has not been initialized.");
			}
			bool filtered = graph.ijb7(Rl8D.jlIH) != null;
			ApplyConstraints(new ArrayIterator(sequences), order, filtered ? graph.ijb7(Rl8D.UlIR) : null, incremental);
			return new SequenceComparer(this);
		}

		/// <summary>
		/// Returns the representative of node, creating one with a fresh NodeInfo when none exists.
		/// A created node stays in the sequence graph after ApplyConstraints removes its temporary
		/// edges.
		/// </summary>
		private static rAp6 GetOrCreateNode(rAp6 node, SequenceGraph sequenceGraph)
		{
			rAp6 result;
			if ((result = sequenceGraph.GetNode(node)) != null)
			{
				return result;
			}
			return sequenceGraph.CreateNode(node);
		}

		/// <summary>
		/// A node counts as excluded only when an assigned provider exists and reports false for
		/// it; with a null provider nothing is excluded.
		/// </summary>
		private static bool IsExcluded(rAp6 node, IDataProvider assigned)
		{
			return assigned != null && !assigned.GetBool(node);
		}

		/// <summary>
		/// False when the abort handler signals. True when no time limit is set. Otherwise true
		/// while the time since the startTime recorded by a(long) is below maximumDuration.
		/// </summary>
		private bool CanContinue()
		{
			if (abortHandler != null && abortHandler.nYq9())
			{
				return false;
			}
			if (maximumDuration == long.MaxValue)
			{
				return true;
			}
			return maximumDuration > gqw7.d() - startTime;
		}

		/// <summary>
		/// Temporarily adds the sequences as edges; if they close a cycle, it removes a cheap set
		/// of edges and reranks. Every edge added here that is still present is removed at the end,
		/// so only the ranks, new representatives and any removed pre-existing edges remain.
		/// Returns whether a cycle had to be broken.
		/// </summary>
		private bool ApplyConstraints(IIterator sequences, int[] order, IDataProvider assigned, bool incremental)
		{
			zaldaNia.Algorithms.Graph sequenceGraph = constraints.graph;
			bool changed = false;
			// ranks is reused from the previous call and only reallocated when the graph has
			// grown.
			int[] ranks = constraints.ranks;
			if (ranks.Length < sequenceGraph.yAmf())
			{
				ranks = new int[sequenceGraph.yAmf()];
			}
			// A false result from Bhjj for the existing constraints alone is reported as a
			// cyclic-constraint error rather than repaired.
			if (!khjP.Bhjj(sequenceGraph, ranks))
			{
				throw new ArgumentException("Cyclic sequence constraints!");
			}
			IList<object> addedEdges = new qqOh();
			Lqf3 chains = new Lqf3();
			while (sequences.HasNext())
			{
				qqOh sequence = (qqOh)sequences.Next();
				// A sequence of fewer than two nodes adds no ordering.
				if (sequence.Count < 2)
				{
					continue;
				}
				rAp6[] nodes = new rAp6[sequence.Count];
				sequence.fqOd(nodes);
				if (order != null)
				{
					// With an order array, the nodes are reordered by order[mApJ()] through
					// OrderComparer before chaining.
					Mqfm.a(nodes, new OrderComparer(order));
				}
				chains.Add(nodes);
				rAp6 previous = GetOrCreateNode(nodes[0], constraints);
				// Only consecutive nodes are chained, so a sequence of n nodes adds n - 1 edges
				// here.
				for (int i = 1; i < nodes.Length; i++)
				{
					rAp6 current = GetOrCreateNode(nodes[i], constraints);
					zaldaNia.Algorithms.Edge edge = sequenceGraph.fjbV(previous, current);
					addedEdges.Add(edge);
					previous = current;
				}
			}
			if (ranks.Length < sequenceGraph.yAmf())
			{
				ranks = new int[sequenceGraph.yAmf()];
			}
			// A second Bhjj failure means the new sequences contradict existing constraints or
			// each other.
			if (!khjP.Bhjj(sequenceGraph, ranks))
			{
				changed = true;
				XqXT constraintEdges = sequenceGraph.Cjb0();
				bool rebuild;
				// Rebuild replaces the consecutive edges with edges between every pair of a
				// sequence. It is skipped once time runs out or the abort handler signals, forced
				// for non-incremental calls, and left to rebuildAllEdges for incremental ones.
				if (!CanContinue())
				{
					rebuild = false;
				}
				else if (!incremental)
				{
					rebuild = true;
				}
				else
				{
					rebuild = rebuildAllEdges;
				}
				if (rebuild)
				{
					for (IIterator it = mqf8.c<object>(addedEdges); it.HasNext();)
					{
						sequenceGraph.kjbl((zaldaNia.Algorithms.Edge)it.Next());
					}
					addedEdges.Clear();
				}
				else
				{
					// Without rebuild, the consecutive edges stay and are weighted as constraint
					// edges.
					for (IIterator it = mqf8.c<object>(addedEdges); it.HasNext();)
					{
						constraintEdges.SetBool(it.Next(), true);
					}
				}
				XqXT fixedEdges = sequenceGraph.Cjb0();
				// Pairs are revisited when rebuilding, or when an assigned filter exists, so that
				// pairs of two excluded nodes can become fixed edges.
				if (rebuild || assigned != null)
				{
					for (IIterator it = chains.ri(); it.HasNext();)
					{
						rAp6[] nodes = (rAp6[])it.Next();
						for (int i = 0; i < nodes.Length - 1; i++)
						{
							rAp6 first = nodes[i];
							bool firstExcluded = IsExcluded(first, assigned);
							rAp6 source = GetOrCreateNode(first, constraints);
							for (int j = i + 1; j < nodes.Length; j++)
							{
								rAp6 second = nodes[j];
								rAp6 target = GetOrCreateNode(second, constraints);
								// bothExcluded holds only when first and second are both excluded;
								// such edges get the fixed weight, which makes their removal
								// costly.
								bool bothExcluded = firstExcluded ? IsExcluded(second, assigned) : false;
								if (rebuild | bothExcluded)
								{
									zaldaNia.Algorithms.Edge edge = sequenceGraph.fjbV(source, target);
									addedEdges.Add(edge);
									constraintEdges.SetBool(edge, true);
									fixedEdges.SetBool(edge, bothExcluded);
								}
							}
						}
					}
				}
				// Weights scale with n = addedEdges.Count: new constraint edges cost 1,
				// pre-existing sequence-graph edges 2 * n, and fixed edges 4 * n * n. For n = 3
				// that gives 1, 6 and 36, so removing new edges is cheapest.
				double constraintWeight = 1d;
				double otherWeight = 2 * addedEdges.Count;
				double fixedWeight = otherWeight * 2d * addedEdges.Count;
				// skipRanking is !rebuild, so without rebuild the ElLC.b path is bypassed and the
				// ihRE and Hhhj path runs.
				a(sequenceGraph, new ConstraintWeights(constraintEdges, otherWeight, fixedEdges, fixedWeight, constraintWeight), !rebuild);
				sequenceGraph.Fjbv(constraintEdges);
				sequenceGraph.Fjbv(fixedEdges);
				// Reranks after edge removal; the result is not checked here.
				khjP.Bhjj(sequenceGraph, ranks);
			}
			// The stored ranks still reflect the temporary edges; GetRank and the comparers read
			// them after those edges are gone.
			constraints.ranks = ranks;
			// Edges already deleted by the weighted removal have a null Graph and are skipped.
			for (IIterator it = mqf8.c<object>(addedEdges); it.HasNext();)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)it.Next();
				if (edge.Graph != null)
				{
					sequenceGraph.kjbl(edge);
				}
			}
			return changed;
		}

		/// <summary>
		/// Largest edge weight, never below 0.0; used to check that rounded weights fit into an
		/// int.
		/// </summary>
		private static double GetMaximumWeight(zaldaNia.Algorithms.Graph graph, IDataProvider weights)
		{
			double max = 0.0;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				max = System.Math.Max(max, weights.GetDouble(edge));
			}
			return max;
		}

		/// <summary>
		/// Unless skipRanking is set, a graph with vAmy() below 1000 and every weight below
		/// int.MaxValue goes to ElLC.b with ceiling-rounded integer lengths, and nothing else
		/// happens. Otherwise nothing is done if ihRE.fhRe reports true; else every edge that
		/// Hhhj.DhhY marks in removedEdges is deleted from graph.
		/// </summary>
		internal static void a(zaldaNia.Algorithms.Graph graph, IDataProvider weights, bool skipRanking)
		{
			if (!skipRanking && graph.vAmy() < 1000 && GetMaximumWeight(graph, weights) < 2.147483647E+09)
			{
				ElLC.b(graph, new RoundedLengths(weights));
				return;
			}
			if (ihRE.fhRe(graph))
			{
				return;
			}
			XqXT removedEdges = graph.Cjb0();
			Hhhj.DhhY(graph, removedEdges, weights);
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (removedEdges.GetBool(edge))
				{
					graph.kjbl(edge);
				}
			}
			graph.Fjbv(removedEdges);
		}

		/// <summary>
		/// Ends the scope opened by hjtZ. The inner sequence graph is merged into the saved outer
		/// one, which becomes active again, and the reachability matrix of the now active graph is
		/// dropped.
		/// </summary>
		public virtual void Wjtw(zaldaNia.Algorithms.Graph graph, pVhg layoutData, bool restrict)
		{
			if (outerConstraints != null)
			{
				constraints = outerConstraints.Merge(constraints);
				outerConstraints = null;
			}
			constraints.ReleaseReachability();
		}

		/// <summary>
		/// Opens a nested scope. Only one graph is saved, so calls must alternate with Wjtw. The
		/// new SequenceGraph is built at once from graph and layoutData.
		/// </summary>
		public virtual void hjtZ(zaldaNia.Algorithms.Graph graph, pVhg layoutData, bool restrict)
		{
			outerConstraints = constraints;
			abortHandler = khli.shl7(graph);
			constraints = new SequenceGraph(graph, layoutData, restrict, skipGroupMerge, useReachabilityMatrix, edgeChains);
			constraints.Build();
		}

		/// <summary>
		/// Key under which Build looks up an optional layer list. With the list, layer intervals
		/// come from iYUH and the per-layer reachability lists can be built.
		/// </summary>
		[NotNull]
		internal static readonly mhh5<TVhJ> dqP7 = new mhh5<TVhJ>(typeof(mqPN), "GraphBasedSequenceConstraintSupport", "LayersDpKey");

		/// <summary>
		/// Orders nodes by their rank in the active sequence graph. Every compared node needs a
		/// representative, because GetRank indexes through GetNode's result.
		/// </summary>
		private sealed class LayerComparer : IComparer<object>
		{
			private readonly mqPN owner;
			public LayerComparer(mqPN owner)
			{
				this.owner = owner;
			}
			public int Compare(object first, object second)
			{
				return aA0I.a(owner.constraints.GetRank((rAp6)first), owner.constraints.GetRank((rAp6)second));
			}
		}

		/// <summary>
		/// Same rank order as LayerComparer; returned by Fjtf. It reads owner.constraints on each
		/// comparison, so it uses whatever ranks the active graph holds at that time.
		/// </summary>
		private sealed class SequenceComparer : IComparer<object>
		{
			private readonly mqPN owner;
			public SequenceComparer(mqPN owner)
			{
				this.owner = owner;
			}
			public int Compare(object first, object second)
			{
				return aA0I.a(owner.constraints.GetRank((rAp6)first), owner.constraints.GetRank((rAp6)second));
			}
		}

		/// <summary>
		/// Orders nodes by order[mApJ()], so order must cover the index of every node in the
		/// sequences.
		/// </summary>
		private sealed class OrderComparer : IComparer<object>
		{
			private readonly int[] order;
			public OrderComparer(int[] order)
			{
				this.order = order;
			}
			public int Compare(object first, object second)
			{
				return aA0I.a(order[((rAp6)first).mApJ()], order[((rAp6)second).mApJ()]);
			}
		}

		/// <summary>
		/// Edge weights for the removal step in ApplyConstraints. Fixed constraint edges, other
		/// constraint edges and non-constraint edges each get their own weight; the fixed flag is
		/// read only for constraint edges.
		/// </summary>
		private sealed class ConstraintWeights : DataProviderBase
		{
			private readonly XqXT constraintEdges;
			private readonly double otherWeight;
			private readonly XqXT fixedEdges;
			private readonly double fixedWeight;
			private readonly double constraintWeight;
			public ConstraintWeights(XqXT constraintEdges, double otherWeight, XqXT fixedEdges, double fixedWeight, double constraintWeight)
			{
				this.constraintEdges = constraintEdges;
				this.otherWeight = otherWeight;
				this.fixedEdges = fixedEdges;
				this.fixedWeight = fixedWeight;
				this.constraintWeight = constraintWeight;
			}
			public override double GetDouble(object item)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)item;
				if (constraintEdges.GetBool(edge))
				{
					if (fixedEdges.GetBool(edge))
					{
						return fixedWeight;
					}
					return constraintWeight;
				}
				return otherWeight;
			}
		}

		/// <summary>
		/// Rounds each weight up to an integer through gqw7.a, e.g. 2.1 becomes 3. The static a
		/// checks that the largest weight stays below int.MaxValue before using this.
		/// </summary>
		private sealed class RoundedLengths : DataProviderBase
		{
			private readonly IDataProvider weights;
			public RoundedLengths(IDataProvider weights)
			{
				this.weights = weights;
			}
			public override int GetInt(object item)
			{
				return gqw7.a(System.Math.Ceiling(weights.GetDouble(item)));
			}
		}

		/// <summary>
		/// Walks a plain array once; Next throws when exhausted, and Remove is not supported.
		/// </summary>
		private sealed class ArrayIterator : IIterator
		{
			private readonly object[] items;
			private int position;
			internal ArrayIterator(object[] items)
			{
				this.items = items;
				this.position = 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return this.position < this.items.Length;
			}

			public object Next()
			{
				if (!HasNext())
				{
					throw new InvalidOperationException();
				}
				return this.items[this.position++];
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Yields the fj5h node list of each layer in turn; ApplyConstraints treats each list as
		/// one sequence.
		/// </summary>
		private sealed class LayerIterator : IIterator
		{
			private readonly TVhJ layers;
			private int position;
			internal LayerIterator(TVhJ layers)
			{
				this.layers = layers;
				this.position = 0;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public bool HasNext()
			{
				return this.position < this.layers.Size();
			}

			public object Next()
			{
				if (!HasNext())
				{
					throw new InvalidOperationException();
				}
				return this.layers.Hjgy(this.position++).fj5h;
			}

			public void Remove()
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Auxiliary graph whose nodes stand for original nodes, groups, group start and end
		/// points, layer markers and a root, and whose edges order them. Build fills it from
		/// grouping, layer and group-hierarchy data, then ranks it and prepares reachability. Merge
		/// folds an inner graph into this one.
		/// </summary>
		private sealed class SequenceGraph
		{
			/// <summary>
			/// Representatives live here, not in the source graph; they are matched back through
			/// NodeInfo.Original.
			/// </summary>
			internal readonly zaldaNia.Algorithms.Graph graph;
			/// <summary>
			/// NodeInfo per representative; Merge shares the inner graph's NodeInfo objects rather
			/// than creating new ones.
			/// </summary>
			private readonly NqCc infos;
			/// <summary>
			/// Marks edges that are ordering constraints, as opposed to structural edges from
			/// groups or the layer chain; the flag changes their weight.
			/// </summary>
			private readonly XqXT constraintEdges;
			/// <summary>
			/// Maps original nodes, group nodes and group keys to representatives. CreateNode
			/// writes it, and Merge and Build also write it directly.
			/// </summary>
			private readonly Vqa3 nodeMap;
			private readonly zaldaNia.Algorithms.Graph sourceGraph;
			private readonly pVhg layoutData;
			private readonly bool restrictToAssigned;
			private readonly bool skipGroupMerge;
			private readonly bool useReachabilityMatrix;
			private readonly UqR5 edgeChains;
			/// <summary>
			/// Ranks from the last successful Bhjj, indexed by mApJ() and grown when the graph
			/// grows.
			/// </summary>
			internal int[] ranks;
			/// <summary>
			/// Filled by Build only when useReachabilityMatrix is set; ReleaseReachability clears
			/// it.
			/// </summary>
			private bool[][] reachability;
			/// <summary>
			/// Per Index, the indices of same-layer representatives reachable from it, combined
			/// through MergeSorted. The entry is null when the node was in no layer.
			/// </summary>
			private int[][] reachableIndices;
			/// <summary>
			/// Placement-free node created by Build. Merge attaches edges from inner nodes without
			/// an original to it, and Ijt8 reads its YAp5 and XApW values.
			/// </summary>
			internal rAp6 root;

			internal SequenceGraph(zaldaNia.Algorithms.Graph original, pVhg layoutInfo, bool restrict, bool skipMerge, bool useMatrix, UqR5 chains)
			{
				sourceGraph = original;
				layoutData = layoutInfo;
				restrictToAssigned = restrict;
				skipGroupMerge = skipMerge;
				useReachabilityMatrix = useMatrix;
				edgeChains = chains;
				graph = new zaldaNia.Algorithms.Graph();
				infos = graph.IjbT();
				constraintEdges = graph.Cjb0();
				nodeMap = new Vqa3();
				root = null;
			}

			/// <summary>
			/// In matrix mode it reads the matrix directly. Otherwise it looks for to in the
			/// reachable-index list of from; a from without a list reaches nothing.
			/// </summary>
			internal bool IsReachable(int from, int to)
			{
				if (useReachabilityMatrix)
				{
					return reachability[from][to];
				}
				int[] indices = reachableIndices[from];
				if (indices == null)
				{
					return false;
				}
				return Mqfm.a(indices, to) >= 0;
			}

			/// <summary>
			/// A node is a bend only when its layout data exists and has type Bend.
			/// </summary>
			internal bool IsBend(rAp6 node)
			{
				oVhv data = layoutData.rjgw(node);
				return data != null && HierarchicNodeType.Bend == data.Wjg7;
			}

			/// <summary>
			/// Same test for a NodeInfo, made through its Original; representatives without an
			/// original are never bends.
			/// </summary>
			private bool IsBend(NodeInfo info)
			{
				if (info.Original != null)
				{
					oVhv data = layoutData.rjgw(info.Original);
					return data != null && HierarchicNodeType.Bend == data.Wjg7;
				}
				return false;
			}

			internal bool IsConstraintEdge(zaldaNia.Algorithms.Edge edge)
			{
				return constraintEdges.GetBool(edge);
			}

			/// <summary>
			/// Throws when node has no representative, since GetNode's null result is dereferenced.
			/// </summary>
			internal int GetRank(rAp6 node)
			{
				return ranks[GetNode(node).mApJ()];
			}

			/// <summary>
			/// Copies inner nodes whose original is not yet represented here. It then puts new
			/// First nodes before, and new Last nodes after, the other nodes, and copies inner
			/// edges onto matching representatives or root. Finally it reranks and throws if the
			/// result is cyclic. Returns this graph, not inner.
			/// </summary>
			internal SequenceGraph Merge(SequenceGraph inner)
			{
				IList<object> firstNodes = new Lqf3();
				IList<object> lastNodes = new Lqf3();
				zaldaNia.Algorithms.Graph innerGraph = inner.graph;
				for (gqJh nodes = innerGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					NodeInfo info = inner.GetInfo(nodes.qjnJ);
					// Nodes without an original, such as the inner root and group start or end
					// nodes, are not copied; their edges are routed through root below.
					if (info.Original == null || GetNode(info.Original) != null)
					{
						continue;
					}
					rAp6 node = graph.tjbA();
					nodeMap.a((object)info.Original, (object)node);
					infos.Set(node, info);
					if (info.Placement == 1)
					{
						firstNodes.Add(node);
					}
					else if (info.Placement == 2)
					{
						lastNodes.Add(node);
					}
				}
				// Each new First node gets an edge to every node that is not First and not already
				// reached by first.aApi.
				for (int i = 0, count = firstNodes.Count; i < count; i++)
				{
					rAp6 first = (rAp6)firstNodes[i];
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (GetInfo(node).Placement == 1 || first.aApi(node) != null)
						{
							continue;
						}
						constraintEdges.SetBool(graph.fjbV(first, node), true);
					}
				}
				// Mirror for Last nodes: an edge from every non-Last node into each new Last node.
				for (int i = 0, count = lastNodes.Count; i < count; i++)
				{
					rAp6 last = (rAp6)lastNodes[i];
					for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						if (GetInfo(node).Placement == 2 || node.aApi(last) != null)
						{
							continue;
						}
						constraintEdges.SetBool(graph.fjbV(node, last), true);
					}
				}
				for (fqJR edges = innerGraph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					NodeInfo sourceInfo = inner.GetInfo(edge.Source);
					NodeInfo targetInfo = inner.GetInfo(edge.Target);
					// An inner edge from an original-less node becomes an edge from root, unless
					// root already has one to that target. Edges with no original on either side
					// are dropped.
					if (sourceInfo.Original == null)
					{
						if (targetInfo.Original == null)
						{
							continue;
						}
						rAp6 target = GetNode(targetInfo.Original);
						if (root.aApi(target) != null)
						{
							continue;
						}
						constraintEdges.SetBool(graph.fjbV(root, target), inner.IsConstraintEdge(edge));
					}
					else
					{
						rAp6 source = GetNode(sourceInfo.Original);
						if (targetInfo.Original == null)
						{
							continue;
						}
						rAp6 target = GetNode(targetInfo.Original);
						// When source already has an aApi edge to target, the inner edge is
						// redirected to root instead of being duplicated; it is skipped if source
						// already has one to root.
						if (source.aApi(target) != null)
						{
							if (source.aApi(root) != null)
							{
								continue;
							}
							constraintEdges.SetBool(graph.fjbV(source, root), inner.IsConstraintEdge(edge));
						}
						else
						{
							constraintEdges.SetBool(graph.fjbV(source, target), inner.IsConstraintEdge(edge));
						}
					}
				}
				// Ranks are grown before Bhjj because Merge can add nodes.
				if (ranks.Length < graph.yAmf())
				{
					ranks = new int[graph.yAmf()];
				}
				if (!khjP.Bhjj(graph, ranks))
				{
					throw new ArgumentException("Cyclic sequence constraints!");
				}
				return this;
			}

			/// <summary>
			/// An edge is ignored only when an ignore set exists and its a(edge) test is true.
			/// </summary>
			private static bool IsIgnored(zaldaNia.Algorithms.Edge edge, lqT7 ignoredEdges)
			{
				return ignoredEdges != null && ignoredEdges.a(edge);
			}

			/// <summary>
			/// Builds the graph in stages: representatives for keyed nodes and bend chains; edges
			/// between members of linked keys; lifting cross-group edges onto group ancestors;
			/// optional filtering by assignment; start and end nodes per group; First and Last
			/// edges; group-node and layer-chain edges. Then come weighted removal, ranking,
			/// indexing and reachability. Each stage reads maps and nodes made by earlier ones, so
			/// the order matters.
			/// </summary>
			internal void Build()
			{
				zaldaNia.Algorithms.Graph groupingGraph = (zaldaNia.Algorithms.Graph)sourceGraph.ijb7(Lq3O.Hq31).Get(sourceGraph);
				IDictionary<object, object> keys = (IDictionary<object, object>)groupingGraph.ijb7(vqP2.NqPb).Get(sourceGraph);
				IDataProvider placements = groupingGraph.ijb7(vqP2.BqPi);
				NqCc members = groupingGraph.IjbT();
				Iqap visited = new Iqap();
				IDataProvider proxyNodes = sourceGraph.ijb7(ElHJ.FlHK);
				IDataProvider proxyEdges = sourceGraph.ijb7(ElHJ.AlHC);
				lqT7 ignoredEdges = lqT7.a(sourceGraph);
				IDataProvider layersProvider = sourceGraph.ijb7(mqPN.dqP7);
				TVhJ layers = layersProvider != null ? (TVhJ)layersProvider.Get(sourceGraph) : null;
				// Per source node, indexed by mApJ(): the layer interval of its layout data. Group
				// nodes keep null.
				NlyK.ilyw[] intervals = new NlyK.ilyw[sourceGraph.qAm8()];
				int maxLayer = -1;
				XqXT chainCache = uhOT.ahOd();
				for (gqJh nodes = sourceGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					oVhv data = layoutData.rjgw(nodes.qjnJ);
					rAp6 original;
					// A group node stands for its group. The node from kjge() becomes the original
					// and data is cleared, so the node gets no interval and is never treated as a
					// bend.
					if (data != null && (data.Wjg7 == HierarchicNodeType.SourceGroupNode || data.Wjg7 == HierarchicNodeType.TargetGroupNode))
					{
						original = data.kjge();
						data = null;
					}
					else
					{
						original = nodes.qjnJ;
					}
					NlyK.ilyw interval = null;
					if (data != null)
					{
						NlyK layer = data.qjgI();
						if (layer != null)
						{
							// Without a layer list the layer is the single value wYUV(), e.g. 3
							// gives the interval (3, 3). With a list, iYUH returns the interval
							// for the node's layer id.
							if (layers == null)
							{
								int value = layer.wYUV();
								interval = new NlyK.ilyw(value, value);
								if (value > maxLayer)
								{
									maxLayer = value;
								}
							}
							else
							{
								zhHu layerId = layers.Hjgy(data.JjgX()).Bj5G;
								interval = layer.iYUH(layerId);
								if (interval != null && interval.a() > maxLayer)
								{
									maxLayer = interval.a();
								}
							}
						}
					}
					intervals[nodes.qjnJ.mApJ()] = interval;
					// Each original is handled once, so several group nodes of one group yield one
					// representative.
					if (visited.c((object)original))
					{
						continue;
					}
					visited.b((object)original);
					object[] groupKeys;
					// A non-bend node has a single key. A bend node takes one key per leaf edge of
					// its edge's chain, so a bend can join several key groups.
					if (data == null || data.Wjg7 != HierarchicNodeType.Bend)
					{
						groupKeys = new object[1];
						groupKeys[0] = keys[ResolveKey((object)original, proxyNodes)];
					}
					else
					{
						zaldaNia.Algorithms.Edge edge = data.Yjgo();
						if (IsIgnored(edge, ignoredEdges))
						{
							continue;
						}
						// Chains are cached per edge, so bends on the same edge collect it once.
						Phhn chain = (Phhn)chainCache.Get(edge);
						if (chain == null)
						{
							chain = CollectChain(edge, edgeChains);
							chainCache.Set(edge, chain);
						}
						groupKeys = new object[chain.Count];
						int count = 0;
						for (fqJR edges = chain.thhs(); edges.vj5N(); edges.fj57())
						{
							groupKeys[count++] = keys[ResolveKey((object)edges.SjnK, proxyEdges)];
						}
					}
					// Nodes with neither an interval nor a non-null key get no representative
					// here.
					bool hasKey = interval != null;
					for (int i = 0; !hasKey && i < groupKeys.Length; i++)
					{
						if (groupKeys[i] != null)
						{
							hasKey = true;
						}
					}
					if (!hasKey)
					{
						continue;
					}
					rAp6 node = CreateNode(original);
					NodeInfo info = GetInfo(node);
					info.Original = original;
					if (data != null)
					{
						info.Layer = data.JjgX();
					}
					// Each non-null key adds the node to that key's member list. A true placement
					// sets First and false sets Last; later keys override earlier ones.
					for (int i = 0; i < groupKeys.Length; i++)
					{
						object key = groupKeys[i];
						if (key == null)
						{
							continue;
						}
						object placement = placements.Get(key);
						if (true.Equals(placement))
						{
							info.Placement = 1;
						}
						else if (false.Equals(placement))
						{
							info.Placement = 2;
						}
						Cqsf list = (Cqsf)members.Get(key);
						if (list == null)
						{
							list = new Cqsf();
							members.Set(key, list);
						}
						list.Add(node);
					}
				}
				// null is added first, so edges with a null key fail the same Add test that skips
				// every edge after the first for a given key.
				oqwb handledKeys = new oqwb();
				handledKeys.Add(null);
				for (fqJR edges = sourceGraph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					if (IsIgnored(edge, ignoredEdges))
					{
						continue;
					}
					EqhX edgeData = layoutData.Ajgf(edge);
					// Keys come from the original edge where layout data names one, resolved
					// through the AlHC proxy map when present.
					zaldaNia.Algorithms.Edge original = edgeData.Yjgo() != null ? edgeData.Yjgo() : edge;
					object key = keys[proxyEdges != null ? proxyEdges.Get(original) : original];
					if (!handledKeys.Add(key))
					{
						continue;
					}
					Cqsf list = (Cqsf)members.Get(key);
					if (list == null)
					{
						list = new Cqsf();
						members.Set(key, list);
					}
					object placement = placements.Get(key);
					oVhv sourceData = layoutData.rjgw(original.Source);
					// Only Normal endpoints join the key's members. An endpoint that already has a
					// placement keeps it and is not added to this key's list.
					if (sourceData.Wjg7 == HierarchicNodeType.Normal)
					{
						rAp6 source = GetNode(original.Source);
						if (source == null)
						{
							source = CreateNode(original.Source);
							NodeInfo info = GetInfo(source);
							info.Original = original.Source;
							info.Layer = sourceData.JjgX();
						}
						if (GetInfo(source).Placement == 0)
						{
							if (true.Equals(placement))
							{
								GetInfo(source).Placement = 1;
							}
							else if (false.Equals(placement))
							{
								GetInfo(source).Placement = 2;
							}
							list.Add(source);
						}
					}
					oVhv targetData = layoutData.rjgw(original.Target);
					if (targetData.Wjg7 != HierarchicNodeType.Normal)
					{
						continue;
					}
					rAp6 target = GetNode(original.Target);
					if (target == null)
					{
						target = CreateNode(original.Target);
						NodeInfo info = GetInfo(target);
						info.Original = original.Target;
						info.Layer = targetData.JjgX();
					}
					if (GetInfo(target).Placement != 0)
					{
						continue;
					}
					if (true.Equals(placement))
					{
						GetInfo(target).Placement = 1;
					}
					else if (false.Equals(placement))
					{
						GetInfo(target).Placement = 2;
					}
					list.Add(target);
				}
				// Edges between members of edge-derived keys must join nodes of the same Layer;
				// ConstraintLengths weights them 1.
				XqXT sameLayerEdges = uhOT.ahOd();
				// Each grouping-graph edge becomes edges from every member of its source key to
				// every member of its target key; e.g. 2 and 3 members give up to 6 edges.
				for (fqJR edges = groupingGraph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					Cqsf sources = (Cqsf)members.Get(edge.Source);
					Cqsf targets = (Cqsf)members.Get(edge.Target);
					if (sources == null || targets == null)
					{
						continue;
					}
					bool handled = handledKeys.Contains(edge.Source) || handledKeys.Contains(edge.Target);
					for (gqJh sourceNodes = sources.iqsw(); sourceNodes.vj5N(); sourceNodes.fj57())
					{
						rAp6 source = sourceNodes.qjnJ;
						for (gqJh targetNodes = targets.iqsw(); targetNodes.vj5N(); targetNodes.fj57())
						{
							rAp6 target = targetNodes.qjnJ;
							if (source == null || target == null || source == target)
							{
								continue;
							}
							NodeInfo sourceInfo = GetInfo(source);
							NodeInfo targetInfo = GetInfo(target);
							if (handled && sourceInfo.Layer != targetInfo.Layer)
							{
								continue;
							}
							// Intervals exist only for originals in the source graph. Two known
							// intervals that do not overlap rule the pair out.
							NlyK.ilyw sourceInterval = sourceInfo.Original.Graph == sourceGraph ? intervals[sourceInfo.Original.mApJ()] : null;
							NlyK.ilyw targetInterval = targetInfo.Original.Graph == sourceGraph ? intervals[targetInfo.Original.mApJ()] : null;
							if (sourceInterval != null && targetInterval != null && !Overlaps(sourceInterval, targetInterval))
							{
								continue;
							}
							zaldaNia.Algorithms.Edge sequenceEdge = graph.fjbV(source, target);
							if (handled)
							{
								sameLayerEdges.SetBool(sequenceEdge, true);
							}
							constraintEdges.SetBool(sequenceEdge, true);
						}
					}
				}
				groupingGraph.Djb6(members);
				// root is not entered into nodeMap, so GetNode never returns it.
				root = graph.tjbA();
				infos.Set(root, new NodeInfo());
				wqYi grouping = (wqYi)sourceGraph.ijb7(Rl8D.IlIj).Get(sourceGraph);
				// Unless this is skipped or grouping.t() is false, edges whose endpoints have
				// different Kj26 parents are moved onto ancestors found by walking Kj26 upward.
				if (!skipGroupMerge && grouping.t())
				{
					for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 sourceOriginal = GetInfo(edge.Source).Original;
						rAp6 targetOriginal = GetInfo(edge.Target).Original;
						rAp6 sourceParent = grouping.Kj26(sourceOriginal);
						rAp6 targetParent = grouping.Kj26(targetOriginal);
						if (sourceParent == targetParent)
						{
							continue;
						}
						if (sourceParent != null)
						{
							if (targetParent != null)
							{
								// Collects the source's ancestor chain, including the null top,
								// then climbs from the target until its Kj26 lies on that chain.
								// The chain entry just before that common node is the source-side
								// ancestor. Example: a source in G1 under G and a target in G2
								// under G give an edge from G1 to G2.
								IList<object> ancestors = new Lqf3();
								ancestors.Add(sourceOriginal);
								Iqap ancestorSet = new Iqap();
								rAp6 current = sourceParent;
								while (current != null)
								{
									ancestors.Add(current);
									ancestorSet.b((object)current);
									current = grouping.Kj26(current);
								}
								ancestors.Add(current);
								ancestorSet.b((object)current);
								current = targetOriginal;
								while (!ancestorSet.c((object)grouping.Kj26(current)))
								{
									current = grouping.Kj26(current);
								}
								rAp6 targetAncestor = current;
								rAp6 common = grouping.Kj26(current);
								rAp6 sourceAncestor = (rAp6)ancestors[ancestors.IndexOf(common) - 1];
								// Both sides reach the same ancestor, so the edge would loop onto
								// itself; it is removed instead.
								if (sourceAncestor == targetAncestor)
								{
									graph.kjbl(edge);
									continue;
								}
								rAp6 targetRep = GetNode(targetAncestor);
								if (targetRep == null)
								{
									targetRep = CreateNode(targetAncestor);
									GetInfo(targetRep).Original = targetAncestor;
								}
								rAp6 sourceRep = GetNode(sourceAncestor);
								if (sourceRep == null)
								{
									sourceRep = CreateNode(sourceAncestor);
									GetInfo(sourceRep).Original = sourceAncestor;
								}
								graph.xjbG(edge, sourceRep, targetRep);
								continue;
							}
							// Only the source is nested: the edge now starts at the source's
							// topmost Kj26 ancestor. It is removed when the target is that
							// ancestor's representative.
							rAp6 sourceTop = sourceParent;
							while (sourceParent != null)
							{
								sourceTop = sourceParent;
								sourceParent = grouping.Kj26(sourceParent);
							}
							rAp6 sourceTopNode = GetNode(sourceTop);
							if (sourceTopNode == null)
							{
								sourceTopNode = CreateNode(sourceTop);
								GetInfo(sourceTopNode).Original = sourceTop;
							}
							if (edge.Target == sourceTopNode)
							{
								graph.kjbl(edge);
							}
							else
							{
								graph.xjbG(edge, sourceTopNode, edge.Target);
							}
							continue;
						}
						// Only the target is nested: mirror of the case above.
						rAp6 targetTop = targetParent;
						while (targetParent != null)
						{
							targetTop = targetParent;
							targetParent = grouping.Kj26(targetParent);
						}
						rAp6 targetTopNode = GetNode(targetTop);
						if (targetTopNode == null)
						{
							targetTopNode = CreateNode(targetTop);
							GetInfo(targetTopNode).Original = targetTop;
						}
						if (edge.Source == targetTopNode)
						{
							graph.kjbl(edge);
						}
						else
						{
							graph.xjbG(edge, edge.Source, targetTopNode);
						}
					}
				}
				// With restriction, edges whose two originals are both unassigned and still in a
				// graph are removed, and unassigned nodes lose their placement.
				if (restrictToAssigned)
				{
					IDataProvider assigned = sourceGraph.ijb7(Rl8D.UlIR);
					if (assigned != null)
					{
						IList<object> removed = new Lqf3(graph.vAmy());
						for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							rAp6 sourceOriginal = GetInfo(edge.Source).Original;
							rAp6 targetOriginal = GetInfo(edge.Target).Original;
							if (assigned.GetBool(sourceOriginal) || sourceOriginal.Graph == null || assigned.GetBool(targetOriginal) || targetOriginal.Graph == null)
							{
								continue;
							}
							removed.Add(edge);
						}
						// Edges are collected first and removed afterwards.
						for (int i = 0, count = removed.Count; i < count; i++)
						{
							graph.kjbl((zaldaNia.Algorithms.Edge)removed[i]);
						}
						for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
						{
							NodeInfo info = GetInfo(nodes.qjnJ);
							if (info.Placement == 0 || assigned.GetBool(info.Original))
							{
								continue;
							}
							info.Placement = 0;
						}
					}
				}
				// Group nodes are gathered per group into sourceGroupNodes and targetGroupNodes.
				// Every original node and every group gets a representative whose Original is
				// itself.
				Vqa3 sourceGroupNodes = new Vqa3();
				Vqa3 targetGroupNodes = new Vqa3();
				IList<object> groups = new Lqf3();
				Iqap knownGroups = new Iqap();
				for (gqJh nodes = sourceGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					oVhv data = layoutData.rjgw(node);
					HierarchicNodeType? type = data != null ? data.Wjg7 : (HierarchicNodeType?)null;
					rAp6 key;
					bool isGroupNode;
					if (type == HierarchicNodeType.SourceGroupNode)
					{
						key = data.kjge();
						IList<object> list = (IList<object>)sourceGroupNodes.b((object)key);
						if (list == null)
						{
							list = new Lqf3();
							sourceGroupNodes.a((object)key, (object)list);
						}
						list.Add(node);
						isGroupNode = true;
					}
					else if (type == HierarchicNodeType.TargetGroupNode)
					{
						key = data.kjge();
						IList<object> list = (IList<object>)targetGroupNodes.b((object)key);
						if (list == null)
						{
							list = new Lqf3();
							targetGroupNodes.a((object)key, (object)list);
						}
						list.Add(node);
						isGroupNode = true;
					}
					else
					{
						key = node;
						isGroupNode = false;
					}
					if (isGroupNode && !knownGroups.c((object)key))
					{
						groups.Add(key);
						knownGroups.b((object)key);
					}
					rAp6 representative = GetNode(key);
					if (representative == null)
					{
						representative = CreateNode(key);
					}
					GetInfo(representative).Original = key;
				}
				Vqa3 groupStarts = new Vqa3();
				Vqa3 groupEnds = new Vqa3();
				// Each group is split into a start node and an end node. The start takes the mApB
				// edges of the group's representative and all its source group nodes. The end
				// takes the BApE edges and the target group nodes. The start is then linked to the
				// end.
				for (int i = 0, count = groups.Count; i < count; i++)
				{
					rAp6 group = (rAp6)groups[i];
					rAp6 groupNode = GetNode(group);
					NodeInfo groupInfo = GetInfo(groupNode);
					// A placed group first passes its placement down to the nodes from sj2T(group)
					// through PropagatePlacement.
					if (groupInfo.Placement != 0)
					{
						PropagatePlacement(grouping, grouping.sj2T(group), groupInfo.Placement);
					}
					rAp6 start = graph.tjbA();
					infos.Set(start, new NodeInfo());
					groupStarts.a((object)group, (object)start);
					for (fqJR edges = groupNode.mApB(null); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 source = edge.Source;
						if (source.aApi(start) != null)
						{
							continue;
						}
						zaldaNia.Algorithms.Edge copy = graph.fjbV(source, start);
						// Copies keep the constraint flag of the edge they copy.
						constraintEdges.SetBool(copy, constraintEdges.GetBool(edge));
					}
					int minLayer = int.MaxValue;
					IList<object> list = (IList<object>)sourceGroupNodes.b((object)group);
					rAp6[] starts = (rAp6[])mqf8.a<object>(list, new rAp6[list.Count]);
					for (int j = 0; j < starts.Length; j++)
					{
						// Every source group node now maps to start, and its old representative is
						// passed to ejbq. start's Original becomes the group node on the lowest
						// layer; e.g. nodes on layers 4 and 2 pick the one on layer 2.
						nodeMap.a((object)starts[j], (object)start);
						rAp6 previous = GetNode(starts[j]);
						if (previous != null && start != previous)
						{
							graph.ejbq(previous);
						}
						int layer = layoutData.rjgw(starts[j]).JjgX();
						if (minLayer > layer)
						{
							minLayer = layer;
							GetInfo(start).Original = starts[j];
						}
					}
					rAp6 end = graph.tjbA();
					infos.Set(end, new NodeInfo());
					groupEnds.a((object)group, (object)end);
					for (fqJR edges = groupNode.BApE(null); edges.vj5N(); edges.fj57())
					{
						zaldaNia.Algorithms.Edge edge = edges.SjnK;
						rAp6 target = edge.Target;
						if (target.EApM(end) != null)
						{
							continue;
						}
						zaldaNia.Algorithms.Edge copy = graph.fjbV(end, target);
						constraintEdges.SetBool(copy, constraintEdges.GetBool(edge));
					}
					minLayer = int.MaxValue;
					list = (IList<object>)targetGroupNodes.b((object)group);
					rAp6[] ends = (rAp6[])mqf8.a<object>(list, new rAp6[list.Count]);
					for (int j = 0; j < ends.Length; j++)
					{
						nodeMap.a((object)ends[j], (object)end);
						rAp6 previous = GetNode(ends[j]);
						if (previous != null && end != previous)
						{
							graph.ejbq(previous);
						}
						int layer = layoutData.rjgw(ends[j]).JjgX();
						if (minLayer > layer)
						{
							minLayer = layer;
							GetInfo(end).Original = ends[j];
						}
					}
					// start and end are linked unless they coincide or already share an aApi edge.
					if (start == end || start.aApi(end) != null)
					{
						continue;
					}
					graph.fjbV(start, end);
				}
				// Once all starts and ends exist, each group's own representative goes to ejbq and
				// its nodeMap entry to nodeMap.a.
				for (int i = 0, count = groups.Count; i < count; i++)
				{
					rAp6 group = (rAp6)groups[i];
					graph.ejbq(GetNode(group));
					nodeMap.a((object)group);
				}
				// flagCache holds the OR of child placements per group for GetPlacementFlags.
				Vqa3 flagCache = new Vqa3();
				NqCc movable = graph.IjbT();
				for (int i = 0, count = groups.Count; i < count; i++)
				{
					rAp6 group = (rAp6)groups[i];
					rAp6 start = (rAp6)groupStarts.b((object)group);
					rAp6 end = (rAp6)groupEnds.b((object)group);
					int childPlacement = GetChildrenPlacement(group, grouping, layoutData);
					// When a group's children agree on one side, they are all marked movable.
					// Below, this gives each movable First node edges to the non-movable First
					// nodes, and each movable Last node edges from the non-movable Last nodes.
					if (childPlacement != 0)
					{
						for (gqJh children = grouping.i(group).iqsw(); children.vj5N(); children.fj57())
						{
							rAp6 child = GetNode(children.qjnJ);
							if (child != null)
							{
								movable.SetBool(child, true);
							}
						}
					}
					// Any First child makes the start First, and the end too when all normal
					// children are First. Any Last child likewise makes the end Last, and the
					// start too when all are Last.
					if ((GetPlacementFlags(group, flagCache, grouping) & 1) != 0)
					{
						GetInfo(start).Placement = 1;
						if (childPlacement == 1)
						{
							GetInfo(end).Placement = 1;
						}
					}
					if ((GetPlacementFlags(group, flagCache, grouping) & 2) != 0)
					{
						GetInfo(end).Placement = 2;
						if (childPlacement == 2)
						{
							GetInfo(start).Placement = 2;
						}
					}
				}
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (node == root)
					{
						continue;
					}
					// Nodes whose original is a Normal node outside any group are movable too;
					// root is skipped.
					bool isMovable = movable.GetBool(node) || HasNormalOriginal(node, layoutData);
					movable.SetBool(node, isMovable);
				}
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					if (node == root)
					{
						continue;
					}
					NodeInfo info = GetInfo(node);
					bool isMovable = movable.GetBool(node);
					sbyte placement = info.Placement;
					// A First node gets a constraint edge to every other node except bends, nodes
					// for a source group node that contains it, and other First nodes (those are
					// kept only when it is movable and they are not). Example: with non-movable
					// First A and movable First M, M gets an edge to A, but A gets none to M.
					if (placement == 1)
					{
						for (gqJh others = graph.Vjbm(); others.vj5N(); others.fj57())
						{
							rAp6 other = others.qjnJ;
							NodeInfo otherInfo = GetInfo(other);
							if (otherInfo.Placement == 1 && (!isMovable || movable.GetBool(other)))
							{
								continue;
							}
							if (IsInSourceGroup(grouping, layoutData, node, other) || IsBend(otherInfo))
							{
								continue;
							}
							zaldaNia.Algorithms.Edge edge = node.aApi(other);
							if (edge == null)
							{
								edge = graph.fjbV(node, other);
							}
							constraintEdges.SetBool(edge, true);
						}
					}
					else if (placement == 2)
					{
						for (gqJh others = graph.Vjbm(); others.vj5N(); others.fj57())
						{
							rAp6 other = others.qjnJ;
							NodeInfo otherInfo = GetInfo(other);
							if (otherInfo.Placement == 2 && (!isMovable || movable.GetBool(other)))
							{
								continue;
							}
							if (IsInTargetGroup(grouping, layoutData, node, other) || IsBend(otherInfo))
							{
								continue;
							}
							zaldaNia.Algorithms.Edge edge = node.EApM(other);
							if (edge == null)
							{
								edge = graph.fjbV(other, node);
							}
							constraintEdges.SetBool(edge, true);
						}
					}
					// Group-node representatives are then tied to the group's children. A source
					// group node precedes each child, or the child group's start; a target group
					// node follows each child, or the child group's end. Children that are
					// themselves group nodes are skipped, and these edges are not constraint
					// edges.
					oVhv data = layoutData.rjgw(info.Original);
					if (data == null)
					{
						continue;
					}
					rAp6 group = data.kjge();
					HierarchicNodeType type = data.Wjg7;
					if (type == HierarchicNodeType.SourceGroupNode)
					{
						for (gqJh children = grouping.sj2T(group).iqsw(); children.vj5N(); children.fj57())
						{
							rAp6 child = children.qjnJ;
							rAp6 target;
							if (grouping.f(child))
							{
								target = (rAp6)groupStarts.b((object)child);
							}
							else
							{
								oVhv childData = layoutData.rjgw(child);
								if (childData != null && (childData.Wjg7 == HierarchicNodeType.SourceGroupNode || childData.Wjg7 == HierarchicNodeType.TargetGroupNode))
								{
									continue;
								}
								target = GetNode(child);
							}
							if (node == target || target == null || node.aApi(target) != null)
							{
								continue;
							}
							graph.fjbV(node, target);
						}
					}
					else if (type == HierarchicNodeType.TargetGroupNode)
					{
						for (gqJh children = grouping.sj2T(group).iqsw(); children.vj5N(); children.fj57())
						{
							rAp6 child = children.qjnJ;
							rAp6 source;
							if (grouping.f(child))
							{
								source = (rAp6)groupEnds.b((object)child);
							}
							else
							{
								oVhv childData = layoutData.rjgw(child);
								if (childData != null && (childData.Wjg7 == HierarchicNodeType.SourceGroupNode || childData.Wjg7 == HierarchicNodeType.TargetGroupNode))
								{
									continue;
								}
								source = GetNode(child);
							}
							if (node == source || source == null || node.EApM(source) != null)
							{
								continue;
							}
							graph.fjbV(source, node);
						}
					}
				}
				graph.Djb6(movable);
				// With layered layout data, a chain of maxLayer marker nodes pins each node
				// between the markers around its layer interval. Example: maxLayer 3 gives c0, c1,
				// c2; a node on layer 1 gets c0 before it and c1 after it, while a node on layer 3
				// only gets c2 before it.
				if (maxLayer > 0)
				{
					rAp6[] layerChain = new rAp6[maxLayer];
					for (int i = 0; i < layerChain.Length; i++)
					{
						layerChain[i] = CreateNode(null);
						if (i > 0)
						{
							graph.fjbV(layerChain[i - 1], layerChain[i]);
						}
					}
					for (gqJh nodes = sourceGraph.Vjbm(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = nodes.qjnJ;
						oVhv data = layoutData.rjgw(node);
						if (data == null)
						{
							continue;
						}
						NlyK layer = data.qjgI();
						if (layer == null)
						{
							continue;
						}
						int first;
						int last;
						if (layers == null)
						{
							first = last = layer.wYUV();
						}
						else
						{
							NlyK.ilyw interval = layer.iYUH(layers.Hjgy(data.JjgX()).Bj5G);
							first = interval.b();
							last = interval.a();
						}
						// A negative first layer means no layer constraint for this node.
						if (first < 0)
						{
							continue;
						}
						if (first > 0)
						{
							graph.fjbV(layerChain[first - 1], GetNode(node));
						}
						if (last < layerChain.Length)
						{
							graph.fjbV(GetNode(node), layerChain[last]);
						}
					}
				}
				// Weights: same-layer edges 1, constraint edges E, all others E squared. E = 10
				// gives 1, 10 and 100, so structural edges are the most costly to remove.
				int edgeCount = graph.E;
				mqPN.a(graph, new ConstraintLengths(this, sameLayerEdges, edgeCount), false);
				ranks = new int[graph.yAmf()];
				if (!khjP.Bhjj(graph, ranks))
				{
					throw new ArgumentException("Cyclic sequence constraints!");
				}
				// Index records each node's position, which MjtD and the reachability structures
				// refer to.
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					GetInfo(nodes.qjnJ).Index = nodes.qjnJ.mApJ();
				}
				// Matrix mode: JhYG.shYB computes all-pairs distances with unit lengths, and a
				// finite distance counts as reachable.
				if (useReachabilityMatrix)
				{
					double[] lengths = new double[graph.vAmy()];
					double[][] distances = (double[][])gqw7.a(typeof(double), graph.yAmf(), graph.yAmf());
					Mqfm.b(lengths, 1d);
					JhYG.shYB(graph, true, lengths, distances);
					reachability = (bool[][])gqw7.a(typeof(bool), distances.Length, distances.Length);
					for (int i = 0; i < reachability.Length; i++)
					{
						for (int j = 0; j < reachability[i].Length; j++)
						{
							reachability[i][j] = !double.IsInfinity(distances[i][j]);
						}
					}
					return;
				}
				// List mode reads layers without a null check, so it needs the dqP7 layer list.
				// For each layer, each representative records which representatives of the same
				// layer it reaches.
				reachableIndices = new int[graph.yAmf()][];
				for (int i = 0; i < layers.Size(); i++)
				{
					UVhs layer = layers.Hjgy(i);
					int count = 0;
					rAp6[] layerNodes = new rAp6[layer.fj5h.Count];
					for (gqJh nodes = layer.fj5h.iqsw(); nodes.vj5N(); nodes.fj57())
					{
						rAp6 node = GetNode(nodes.qjnJ);
						if (node != null)
						{
							layerNodes[count++] = node;
						}
					}
					for (int j = 0; j < count; j++)
					{
						rAp6 node = layerNodes[j];
						int index = GetInfo(node).Index;
						int reachableCount = 0;
						int[] reachable = new int[count];
						double[] distances = new double[graph.yAmf()];
						JhYG.Uniform(graph, node, true, distances, (zaldaNia.Algorithms.Edge[])null);
						for (int k = 0; k < count; k++)
						{
							rAp6 other = layerNodes[k];
							if (!double.IsInfinity(distances[other.mApJ()]))
							{
								reachable[reachableCount++] = GetInfo(other).Index;
							}
						}
						// The list is shrunk to the reachable count before Mqfm.b. A
						// representative appearing in several layers has its lists combined with
						// MergeSorted.
						if (reachableCount < reachable.Length)
						{
							reachable = Truncate(reachable, reachableCount);
						}
						Mqfm.b(reachable);
						int[] known = reachableIndices[index];
						reachableIndices[index] = known != null ? MergeSorted(known, reachable) : reachable;
					}
				}
			}

			/// <summary>
			/// Expands the edge's group in chains into leaf edges. Edges with their own group are
			/// replaced by that group's members; each edge is taken at most once, and the starting
			/// edge is never revisited. Example: e maps to f and g and f maps to h, giving g and h.
			/// An edge with no group, or an empty one, yields itself.
			/// </summary>
			private static Phhn CollectChain(zaldaNia.Algorithms.Edge edge, UqR5 chains)
			{
				Phhn result = new Phhn();
				Phhn group = chains == null ? null : chains.a(edge);
				if (group != null && !group.kqOp())
				{
					Iqap seen = new Iqap();
					seen.b((object)edge);
					Phhn pending = new Phhn();
					AddNew(pending, group.b(), seen);
					while (!pending.kqOp())
					{
						zaldaNia.Algorithms.Edge current = pending.Ohh8();
						Phhn nested = chains.a(current);
						if (nested != null)
						{
							AddNew(pending, nested.b(), seen);
						}
						else
						{
							result.Add(current);
						}
					}
					return result;
				}
				result.Add(edge);
				return result;
			}

			/// <summary>
			/// Appends the items not yet in seen and records them, so duplicates across groups are
			/// dropped.
			/// </summary>
			private static void AddNew(qqOh list, IIterator items, Iqap seen)
			{
				while (items.HasNext())
				{
					object item = items.Next();
					if (!seen.c(item))
					{
						seen.b(item);
						list.Add(item);
					}
				}
			}

			/// <summary>
			/// Same lookup as the outer static a: the mapped value, or item itself when map is null
			/// or maps it to null.
			/// </summary>
			private static object ResolveKey(object item, IDataProvider map)
			{
				if (map != null)
				{
					object o = map.Get(item);
					return o != null ? o : item;
				}
				return item;
			}

			/// <summary>
			/// Copies the first length values into a new array; length must not exceed
			/// values.Length.
			/// </summary>
			private static int[] Truncate(int[] values, int length)
			{
				int[] array = new int[length];
				Array.Copy(values, 0, array, 0, length);
				return array;
			}

			/// <summary>
			/// Merges two ascending arrays, keeping a value once when both contain it. Example:
			/// [1,3,5] and [2,3,6] give [1,2,3,5,6], truncated from the six-slot buffer.
			/// </summary>
			private static int[] MergeSorted(int[] first, int[] second)
			{
				int count = 0;
				int[] result = new int[first.Length + second.Length];
				int i = 0;
				int j = 0;
				while (i < first.Length && j < second.Length)
				{
					if (first[i] < second[j])
					{
						result[count++] = first[i++];
					}
					else if (first[i] == second[j])
					{
						result[count++] = first[i++];
						j++;
					}
					else
					{
						while (j < second.Length && first[i] > second[j])
						{
							result[count++] = second[j++];
						}
					}
				}
				if (i < first.Length)
				{
					int rest = first.Length - i;
					Array.Copy(first, i, result, count, rest);
					count += rest;
				}
				if (j < second.Length)
				{
					int rest = second.Length - j;
					Array.Copy(second, j, result, count, rest);
					count += rest;
				}
				if (count >= result.Length)
				{
					return result;
				}
				return Truncate(result, count);
			}

			/// <summary>
			/// True only for a representative whose original has layout data of type Normal and no
			/// kjge() group node.
			/// </summary>
			private bool HasNormalOriginal(rAp6 node, pVhg data)
			{
				NodeInfo info = GetInfo(node);
				if (info.Original == null)
				{
					return false;
				}
				oVhv nodeData = data.rjgw(info.Original);
				if (nodeData == null || nodeData.kjge() != null)
				{
					return false;
				}
				return nodeData.Wjg7 == HierarchicNodeType.Normal;
			}

			/// <summary>
			/// True when each interval's a() is at least the other's b(). The layer-chain code
			/// reads b() as the first layer and a() as the last, so e.g. 2..4 and 4..6 overlap.
			/// </summary>
			private bool Overlaps(NlyK.ilyw first, NlyK.ilyw second)
			{
				return first.a() >= second.b() && first.b() <= second.a();
			}

			/// <summary>
			/// Only the matrix is dropped; reachableIndices stays.
			/// </summary>
			internal void ReleaseReachability()
			{
				this.reachability = null;
			}

			internal NodeInfo GetInfo(rAp6 node)
			{
				return (NodeInfo)infos.Get(node);
			}

			internal rAp6 GetNode(rAp6 node)
			{
				return (rAp6)nodeMap.b((object)node);
			}

			/// <summary>
			/// Creates a representative with a fresh NodeInfo and maps node to it; Build calls it
			/// with null for the layer markers.
			/// </summary>
			internal rAp6 CreateNode(rAp6 node)
			{
				rAp6 created = graph.tjbA();
				nodeMap.a((object)node, (object)created);
				infos.Set(created, new NodeInfo());
				return created;
			}

			/// <summary>
			/// True when other represents a SourceGroupNode and grouping.a holds for node's
			/// original and that group node's kjge().
			/// </summary>
			private bool IsInSourceGroup(wqYi grouping, pVhg data, rAp6 node, rAp6 other)
			{
				rAp6 original = GetInfo(node).Original;
				rAp6 otherOriginal = GetInfo(other).Original;
				if (original != null && otherOriginal != null)
				{
					oVhv otherData = data.rjgw(otherOriginal);
					if (otherData != null && otherData.Wjg7 == HierarchicNodeType.SourceGroupNode)
					{
						return grouping.a(original, otherData.kjge());
					}
				}
				return false;
			}

			private bool IsInTargetGroup(wqYi grouping, pVhg data, rAp6 node, rAp6 other)
			{
				rAp6 original = GetInfo(node).Original;
				rAp6 otherOriginal = GetInfo(other).Original;
				if (original != null && otherOriginal != null)
				{
					oVhv otherData = data.rjgw(otherOriginal);
					if (otherData != null && otherData.Wjg7 == HierarchicNodeType.TargetGroupNode)
					{
						return grouping.a(original, otherData.kjge());
					}
				}
				return false;
			}

			/// <summary>
			/// Sets placement on each represented, still unplaced node of the collection. It then
			/// recurses into members that grouping.f marks, passing their own, possibly different,
			/// placement. Unrepresented or unplaced members stop the descent.
			/// </summary>
			private void PropagatePlacement(wqYi grouping, Cqsf nodes, sbyte placement)
			{
				for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
				{
					rAp6 node = GetNode(it.qjnJ);
					if (node != null && GetInfo(node).Placement == 0)
					{
						GetInfo(node).Placement = placement;
					}
					sbyte current = node != null ? GetInfo(node).Placement : (sbyte)0;
					if (current == 0)
					{
						continue;
					}
					if (grouping.f(it.qjnJ))
					{
						PropagatePlacement(grouping, grouping.sj2T(it.qjnJ), current);
					}
				}
			}

			/// <summary>
			/// OR of the placements of the group's represented children, cached per group: 1 means
			/// some First, 2 some Last, 3 both.
			/// </summary>
			private int GetPlacementFlags(rAp6 group, Vqa3 cache, wqYi grouping)
			{
				object flags = cache.b((object)group);
				if (flags == null)
				{
					int value = 0;
					for (gqJh children = grouping.i(group).iqsw(); children.vj5N(); children.fj57())
					{
						rAp6 child = GetNode(children.qjnJ);
						if (child != null)
						{
							value |= GetInfo(child).Placement;
						}
					}
					flags = value;
					cache.a((object)group, flags);
				}
				return gqw7.b((IConvertible)flags);
			}

			/// <summary>
			/// Returns 1 if every represented Normal child is First and no represented child is
			/// Last, and 2 for the mirror case. Returns 0 when First and Last mix, when a Normal
			/// child is unplaced, or when there are no represented Normal children. Example: two
			/// Normal children both First give 1.
			/// </summary>
			private int GetChildrenPlacement(rAp6 group, wqYi grouping, pVhg data)
			{
				int normalCount = 0;
				bool noLast = true;
				bool noFirst = true;
				for (gqJh children = grouping.i(group).iqsw(); children.vj5N(); children.fj57())
				{
					rAp6 child = children.qjnJ;
					rAp6 node = GetNode(child);
					if (node == null)
					{
						continue;
					}
					int placement = GetInfo(node).Placement;
					if (placement == 2)
					{
						noLast = false;
					}
					else if (placement == 1)
					{
						noFirst = false;
					}
					if (!noLast && !noFirst)
					{
						return 0;
					}
					oVhv childData = data.rjgw(child);
					if (childData == null || childData.Wjg7 != HierarchicNodeType.Normal)
					{
						continue;
					}
					normalCount++;
					if (placement == 0)
					{
						return 0;
					}
				}
				if (normalCount == 0)
				{
					return 0;
				}
				return noLast ? 1 : 2;
			}

			private sealed class ConstraintLengths : DataProviderBase
			{
				private readonly XqXT sameLayerEdges;
				private readonly int weight;
				private readonly SequenceGraph owner;
				public ConstraintLengths(SequenceGraph owner, XqXT sameLayerEdges, int weight)
				{
					this.owner = owner;
					this.sameLayerEdges = sameLayerEdges;
					this.weight = weight;
				}
				public override double GetDouble(object item)
				{
					if (sameLayerEdges.GetBool(item))
					{
						return 1d;
					}
					if (owner.constraintEdges.GetBool(item))
					{
						return weight;
					}
					return weight * weight;
				}
			}
		}

		/// <summary>
		/// Per-representative data: the node or group it stands for, a placement of 0 (none), 1
		/// (First) or 2 (Last), the Index set after ranking (-1 before that), and the layer from
		/// layout data (-1 if unknown).
		/// </summary>
		private sealed class NodeInfo
		{
			internal rAp6 Original;
			internal sbyte Placement;
			internal int Index;
			internal int Layer;
			internal NodeInfo()
			{
				Original = null;
				Placement = 0;
				Index = -1;
				Layer = -1;
			}
			internal bool IsFirst()
			{
				return 1 == Placement;
			}
			internal bool IsLast()
			{
				return 2 == Placement;
			}
		}
	}
}
