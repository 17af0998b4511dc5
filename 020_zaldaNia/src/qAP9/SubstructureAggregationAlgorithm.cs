/*
 * Wraps another UqJ3. Before delegating to it, the wrapper collapses each substructure found by
 * bhYQ's enabled searches (trees, stars, chains, cliques) into one representative node, and it
 * expands them again afterwards. Each AggregatedSubstructure rewires the graph in its constructor
 * and records, in EdgeRestorer objects, the original endpoints of every edge it changes. The core
 * then runs on the reduced graph. After that, every aggregate is restored, and each of its nodes
 * gets a value based on the representative's nodeData entry. NodeTypeProvider merges node types
 * and ignore marks into the single provider that every search receives.
 */
using System;

namespace qAP9
{
	internal class SubstructureAggregationAlgorithm : UqJ3
	{
		/// <summary>
		/// Cliques start disabled; trees, stars and chains start enabled, as set by the field
		/// initializers.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsCliquesEnabled()
		{
			return cliquesEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetCliquesEnabled(bool value)
		{
			cliquesEnabled = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsTreesEnabled()
		{
			return treesEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetTreesEnabled(bool value)
		{
			treesEnabled = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsStarsEnabled()
		{
			return starsEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetStarsEnabled(bool value)
		{
			starsEnabled = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool IsChainsEnabled()
		{
			return chainsEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void SetChainsEnabled(bool value)
		{
			chainsEnabled = value;
		}

		internal SubstructureAggregationAlgorithm(UqJ3 core)
		{
			this.core = core;
		}

		public virtual bool Gjns(RqtS options)
		{
			return this.core.Gjns(options);
		}

		/// <summary>
		/// Order matters here. Aggregates change the graph as soon as they are built, so all of
		/// them must exist before core.Bjna runs and be restored after it. Restoring also reads the
		/// nodeData the core produced for each representative. The core's result is returned
		/// unchanged.
		/// </summary>
		public virtual bool Bjna(zaldaNia.Algorithms.Graph graph, NqCc nodeData, RqtS options)
		{
			IDataProvider nodeTypes = null;
			// Node types are looked up only when options.BjeZ() is nonzero. Otherwise
			// NodeTypeProvider gets null types, and only ignore marks give nodes a value.
			if (options.BjeZ() != 0)
			{
				nodeTypes = graph.ijb7(nhPx.bhPo);
			}
			IDataProvider ignoreNodes = graph.ijb7(IgnoreNodesDpKey);
			IDataProvider dataProvider = new NodeTypeProvider(nodeTypes, ignoreNodes);
			IDataProvider substructureDataProvider = graph.ijb7(nhPx.VhPJ);
			qqOh layers = new qqOh();
			// The size passed to every search never drops below 3: options.f() of 2 gives 3, and 5
			// gives 5.
			int tmp = Math.Max(3, options.f());
			if (treesEnabled)
			{
				// The last constructor argument is the type code the aggregate keeps: 3 for Uhuq,
				// 2 for phuA, 4 for IhuV and 1 for BhYz. Restore handles code 2 specially.
				for (IIterator it = mqf8.c<object>(bhYQ.Uhuq(graph, tmp, dataProvider, substructureDataProvider)); it.HasNext();)
				{
					layers.bqOR(new AggregatedSubstructure(this, (thYK)it.Next(), graph, 3));
				}
			}
			if (starsEnabled)
			{
				for (IIterator it = mqf8.c<object>(bhYQ.phuA(graph, tmp, dataProvider, substructureDataProvider)); it.HasNext();)
				{
					layers.bqOR(new AggregatedSubstructure(this, (thYK)it.Next(), graph, 2));
				}
			}
			if (chainsEnabled)
			{
				for (IIterator it = mqf8.c<object>(bhYQ.IhuV(graph, tmp, dataProvider, substructureDataProvider)); it.HasNext();)
				{
					layers.bqOR(new AggregatedSubstructure(this, (thYK)it.Next(), graph, 4));
				}
			}
			if (cliquesEnabled)
			{
				// Unlike the other searches, BhYz is not given the substructure provider.
				for (IIterator it = mqf8.c<object>(bhYQ.BhYz(graph, tmp, dataProvider)); it.HasNext();)
				{
					layers.bqOR(new AggregatedSubstructure(this, (thYK)it.Next(), graph, 1));
				}
			}
			if (treesEnabled)
			{
				for (IIterator it = mqf8.c<object>(bhYQ.Uhuq(graph, tmp, dataProvider, substructureDataProvider)); it.HasNext();)
				{
					layers.bqOR(new AggregatedSubstructure(this, (thYK)it.Next(), graph, 3));
				}
			}
			bool result = this.core.Bjna(graph, nodeData, options);
			// Each aggregate puts its edges back on the endpoints recorded when it was built.
			for (IIterator it = layers.b(); it.HasNext();)
			{
				((AggregatedSubstructure)it.Next()).Restore(graph, nodeData, options);
			}
			return result;
		}

		public override System.String ToString()
		{
			return "SubstructureAggregationAlgorithm{core=" + core + "}";
		}

		private readonly UqJ3 core;
		private bool cliquesEnabled;
		/// <summary>
		/// Key of the graph provider whose boolean value marks nodes that NodeTypeProvider reports
		/// as ignored.
		/// </summary>
		internal static readonly System.Object IgnoreNodesDpKey = "SubstructureAggregationAlgorithm.IGNORE_NODES_DPKEY";
		private bool chainsEnabled = true;
		private bool treesEnabled = true;
		private bool starsEnabled = true;

		private class AggregatedSubstructure
		{
			internal virtual void Restore(zaldaNia.Algorithms.Graph graph, NqCc nodeData, RqtS options)
			{
				// Every node of the aggregate, the representative included, gets a new BqXD built
				// from the representative's entry. That entry is the value the core computed while
				// the representative stood for the whole group.
				BqXD currentHierarchyDepth = (BqXD)nodeData.Get(representative);
				for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
				{
					rAp6 next = it.qjnJ;
					// Only nodes the graph no longer holds are re-added; the representative was
					// never removed.
					if (!graph.SjbO(next))
					{
						graph.Ajbj(next);
					}
					nodeData.Set(next, new BqXD(currentHierarchyDepth));
				}
				// Edges are restored after the nodes, because their recorded endpoints may be
				// nodes that were just re-added.
				for (IIterator it = this.edgeRestorers.ri(); it.HasNext();)
				{
					EdgeRestorer handler = (EdgeRestorer)it.Next();
					handler.Restore(graph);
				}
				// For a star (type 2) when options.e() holds, the first node with EApx() above 1
				// gets the representative's own BqXD object instead of its copy. If no node
				// qualifies, every node keeps its copy.
				if (options.e() && type == 2)
				{
					rAp6 center = null;
					for (gqJh it = nodes.iqsw(); it.vj5N(); it.fj57())
					{
						rAp6 candidate = it.qjnJ;
						if (candidate.EApx() > 1)
						{
							center = candidate;
							break;
						}
					}
					if (center != null)
					{
						nodeData.Set(center, currentHierarchyDepth);
					}
				}
			}

			internal AggregatedSubstructure(SubstructureAggregationAlgorithm owner, thYK substructure, zaldaNia.Algorithms.Graph graph, sbyte type)
				: this(owner, substructure.LhYr, null, graph, type)
			{
			}

			internal AggregatedSubstructure(SubstructureAggregationAlgorithm owner, Cqsf nodes, rAp6 representative, zaldaNia.Algorithms.Graph graph, sbyte type)
			{
				this.owner = owner;
				this.nodes = nodes;
				this.type = type;
				// The three-argument constructor always passes null, so every aggregate built by
				// Bjna takes its representative from nodes.CqsZ().
				rAp6 place = representative == null ? nodes.CqsZ() : representative;
				this.representative = place;
				this.edgeRestorers = new Lqf3();
				// This membership set tells edges inside the substructure apart from edges leading
				// out of it.
				oqwb substructureNodes = new oqwb(nodes);
				for (gqJh it = nodes.iqsw(); it.vj5N();)
				{
					rAp6 node = it.qjnJ;
					if (node != place)
					{
						// Each edge of a non-representative node is recorded before it is changed.
						// Example with nodes {a, b, c} and representative a: b→x becomes a→x, x→c
						// becomes x→a, and the edges b–c and a–b are removed.
						for (fqJR edgeIt = node.QApv(); edgeIt.vj5N();)
						{
							zaldaNia.Algorithms.Edge edge = edgeIt.SjnK;
							this.edgeRestorers.Add(new EdgeRestorer(edge));
							// Edges for which gAy7() holds are attached at both ends to the
							// representative.
							if (edge.gAy7())
							{
								graph.xjbG(edge, place, place);
							}
							else
							{
								rAp6 opposite = edge.jAye(node);
								if (substructureNodes.Contains(opposite))
								{
									graph.xjbP(edge);
								}
								else
								{
									// The end that sat on the node moves to the representative;
									// the other end and the edge's direction are kept.
									bool sourceIsHandled = edge.Source == (System.Object)node;
									graph.xjbG(edge, sourceIsHandled ? place : edge.Source, sourceIsHandled ? edge.Target : place);
								}
							}
							edgeIt.fj57();
						}
						// The node is removed only after all of its edges have been recorded and
						// rewired.
						graph.xjbP(node);
					}
					it.fj57();
				}
			}

			private readonly Cqsf nodes;
			private readonly rAp6 representative;
			private readonly sbyte type;
			private readonly Lqf3 edgeRestorers;
			private readonly SubstructureAggregationAlgorithm owner;
		}

		private class EdgeRestorer
		{
			/// <summary>
			/// Re-adds the edge if the graph lacks it, then resets its endpoints only when they
			/// differ from the captured ones.
			/// </summary>
			internal virtual void Restore(zaldaNia.Algorithms.Graph graph)
			{
				if (!graph.SjbO(edge))
				{
					graph.Ajbj(edge);
				}
				if (edge.Source != (System.Object)source || edge.Target != (System.Object)target)
				{
					graph.xjbG(edge, source, target);
				}
			}

			/// <summary>
			/// The endpoints are captured here, so the restorer must be built before the edge is
			/// changed, as the AggregatedSubstructure constructor does.
			/// </summary>
			internal EdgeRestorer(zaldaNia.Algorithms.Edge edge)
			{
				this.edge = edge;
				this.source = edge.Source;
				this.target = edge.Target;
			}

			private readonly zaldaNia.Algorithms.Edge edge;
			private readonly rAp6 source;
			private readonly rAp6 target;
		}

		private class NodeTypeProvider : DataProviderBase
		{
			/// <summary>
			/// An ignore mark wins over the node type. A marked item yields "ignore-" followed by
			/// its text, or plain "ignore-" for null. An unmarked item gets its nodeTypes value, or
			/// null when there is no type provider.
			/// </summary>
			public override System.Object Get(System.Object item)
			{
				if (ignoreNodes != null && ignoreNodes.GetBool(item))
				{
					return "ignore-" + (item == null ? null : item.ToString());
				}
				if (nodeTypes != null)
				{
					return nodeTypes.Get(item);
				}
				return null;
			}

			internal NodeTypeProvider(IDataProvider nodeTypes, IDataProvider ignoreNodes)
			{
				this.nodeTypes = nodeTypes;
				this.ignoreNodes = ignoreNodes;
			}

			private readonly IDataProvider nodeTypes;
			private readonly IDataProvider ignoreNodes;
		}
	}
}
