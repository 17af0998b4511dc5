/*
 * Finds nodes whose EApx is 2 and that join the same two neighbors, and turns each large enough
 * set of them into a substructure. QjWX keeps the graph, the edge flags from wl5v.Bl5g and the
 * provider that was under wl5v.Xl5D. It installs a CombinedProvider in that provider's place, then
 * builds one substructure per group returned by GroupNodes. AjWK must run afterwards: it puts the
 * saved provider back, or removes the key if there was none, before the base step. NodePair is the
 * key that decides which nodes end up in the same group.
 */
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
	internal class BVtz : XVCj
	{
		/// <summary>
		/// Kept by QjWX so that AjWK restores the provider on the same graph.
		/// </summary>
		private LqyC currentGraph;
		/// <summary>
		/// The provider under wl5v.Xl5D before QjWX replaced it; CombinedProvider reads it at each
		/// call, and AjWK puts it back.
		/// </summary>
		private IDataProvider previousProvider;
		private IDataProvider edgeFlags;

		internal BVtz(wl5v layouter, NqCc map) : base(layouter, map)
		{
			// TVCp is the smallest group size that GroupNodes keeps; below 3 it also turns on
			// tracking of grouped nodes for CreatePair.
			TVCp = layouter.hYjM();
		}

		public override void AjWK()
		{
			if (previousProvider != null)
			{
				currentGraph.ujeh(wl5v.Xl5D, previousProvider);
			}
			else
			{
				currentGraph.Ijbk(wl5v.Xl5D);
			}
			base.AjWK();
		}

		protected internal override object DjWJ(rAp6 node)
		{
			// When gVC3.cYjj() is false, every node gets the same category iVCY, so grouping
			// depends only on the neighbors and the edge flags.
			if (!gVC3.cYjj())
			{
				return iVCY;
			}
			return base.DjWJ(node);
		}

		internal override IList<object> QjWX(LqyC graph)
		{
			currentGraph = graph;
			edgeFlags = graph.ijb7(wl5v.Bl5g);
			previousProvider = graph.ijb7(wl5v.Xl5D);
			XqXT groupMap = uhOT.ahOd();
			graph.ujeh(wl5v.Xl5D, new CombinedProvider(this, groupMap));
			Lqf3 substructures = new Lqf3();
			NqCc pairMap = uhOT.chOk();
			Cqsf[] groups = GroupNodes(graph, pairMap);
			sbyte mode = (sbyte)gVC3.gYjR();
			int index = 0;
			while (index < groups.Length)
			{
				Cqsf group = groups[index];
				// Every node of a group was mapped to an equal NodePair, so the first node's entry
				// stands for the whole group.
				NodePair pair = (NodePair)pairMap.Get(group.CqsZ());
				RVCM substructure;
				// Mode 2 always builds vVLZ. Otherwise groups of four or more nodes get oVrk, with
				// alternate set only in mode 3, and smaller groups get vVLZ. For example, mode 3
				// with five nodes gives oVrk with alternate true, while mode 3 with three nodes
				// gives vVLZ.
				if (mode == 2)
				{
					substructure = new vVLZ(pair.Source, pair.Target, group, graph, gVC3, groupMap);
				}
				else if (group.Count >= 4)
				{
					bool alternate = mode == 3;
					substructure = new oVrk(pair.Source, pair.Target, group, graph, gVC3, groupMap, alternate, pair.IsShared());
				}
				else
				{
					substructure = new vVLZ(pair.Source, pair.Target, group, graph, gVC3, groupMap);
				}
				substructures.Add(substructure);
				index++;
			}
			return substructures;
		}

		private NodePair CreatePair(rAp6 node, rAp6 first, rAp6 second, oqwb visited)
		{
			// Both neighbor slots hold the same node, so there are no two distinct endpoints to
			// pair.
			if (first == second)
			{
				return null;
			}
			// When small groups are allowed, a neighbor with EApx 2 that is already in a group is
			// refused as an endpoint, so a grouped node does not also serve as the end of another
			// group.
			if (TVCp < 3 && visited != null)
			{
				if (first.EApx() == 2 && visited.Contains(first))
				{
					return null;
				}
				if (second.EApx() == 2 && visited.Contains(second))
				{
					return null;
				}
			}
			Edge firstEdge = node.MApN(first);
			bool firstFlagged = edgeFlags != null && edgeFlags.GetDouble(firstEdge) != 0;
			Edge secondEdge = node.MApN(second);
			bool secondFlagged = edgeFlags != null && edgeFlags.GetDouble(secondEdge) != 0;
			object category = DjWJ(node);
			// Two unflagged edges give an undirected pair; exactly one flagged edge gives no pair.
			if (!firstFlagged && !secondFlagged)
			{
				return new NodePair(first, second, category, false);
			}
			if (!(firstFlagged && secondFlagged))
			{
				return null;
			}
			// When both edges are flagged they must form a path through the node, in by one edge
			// and out by the other. The pair then runs from the far end of the incoming edge to
			// the far end of the outgoing one. Two incoming or two outgoing edges give no pair.
			if (firstEdge.Target == node && secondEdge.Source == node)
			{
				return new NodePair(firstEdge.Source, secondEdge.Target, category, true);
			}
			if (firstEdge.Source == node && secondEdge.Target == node)
			{
				return new NodePair(secondEdge.Source, firstEdge.Target, category, true);
			}
			return null;
		}

		private Cqsf[] GroupNodes(LqyC graph, NqCc pairMap)
		{
			klQi components = new klQi(graph);
			qqOh pairs = new qqOh();
			Bqwq nodesByPair = new Bqwq();
			oqwb visited = TVCp < 3 ? new oqwb() : null;
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				// A candidate must pass c, have EApx 2 and pass the QApv and vYUD checks; its
				// first and last neighbors become the candidate endpoints.
				if (c(node) && node.EApx() == 2 && !node.QApv().SjnK.gAy7() && !components.vYUD(node))
				{
					Cqsf neighbors = new Cqsf(node.HApe());
					rAp6 first = neighbors.CqsZ();
					rAp6 last = neighbors.mqsy();
					rAp6 component = components.MYUt(node);
					NodePair pair = CreatePair(node, first, last, visited);
					// Both endpoints must lie in the node's component and pass a for the node.
					if (pair != null && component == components.MYUt(first) && component == components.MYUt(last) && a(node, first) && a(node, last))
					{
						// The first node for a pair opens its group and records the pair in
						// first-seen order, which later fixes the order of the returned groups.
						if (!nodesByPair.ContainsKey(pair))
						{
							nodesByPair[pair] = new Cqsf(node);
							pairs.Add(pair);
						}
						else
						{
							((Cqsf)nodesByPair[pair]).Add(node);
						}
						pairMap.Set(node, pair);
						if (visited != null)
						{
							visited.Add(node);
						}
					}
				}
				nodes.fj57();
			}
			IIterator pairCursor = pairs.b();
			while (pairCursor.HasNext())
			{
				// Groups smaller than TVCp are dropped; with TVCp 3, two nodes between the same
				// ends stay ungrouped.
				if (((Cqsf)nodesByPair[pairCursor.Next()]).Count < TVCp)
				{
					pairCursor.Remove();
				}
			}
			Cqsf[] groups = new Cqsf[pairs.Count];
			int index = 0;
			Bqwq pairsByEndpoints = new Bqwq();
			bool shared = false;
			IIterator remaining = pairs.b();
			while (remaining.HasNext())
			{
				NodePair pair = (NodePair)remaining.Next();
				// The key uses endpoints and direction only, with iVCY as a fixed category, so
				// pairs that differ only by category collide. If two groups join A and B with
				// categories X and Y, both are marked shared.
				NodePair endpoints = new NodePair(pair.Source, pair.Target, iVCY, pair.Directed);
				if (!pairsByEndpoints.ContainsKey(endpoints))
				{
					Lqf3 samePairs = new Lqf3();
					samePairs.Add(pair);
					pairsByEndpoints[endpoints] = samePairs;
				}
				else
				{
					((Lqf3)pairsByEndpoints[endpoints]).Add(pair);
					shared = true;
				}
				groups[index++] = (Cqsf)nodesByPair[pair];
			}
			// Marking runs only if some endpoints were seen twice, and then every pair in such a
			// list is flagged, the first one included.
			if (shared)
			{
				IIterator keys = mqf8.c<object>(pairsByEndpoints.Keys);
				while (keys.HasNext())
				{
					Lqf3 samePairs = (Lqf3)pairsByEndpoints[keys.Next()];
					if (samePairs.Count > 1)
					{
						for (int i = 0; i < samePairs.Count; i++)
						{
							((NodePair)samePairs[i]).SetShared(true);
						}
					}
				}
			}
			components.TjeK();
			return groups;
		}

		private sealed class CombinedProvider : DataProviderBase
		{
			private readonly XqXT fallback;
			private readonly BVtz owner;

			public CombinedProvider(BVtz owner, XqXT fallback)
			{
				this.owner = owner;
				this.fallback = fallback;
			}

			public override double GetDouble(object item)
			{
				// A non-null value from the saved provider wins; otherwise the value comes from
				// the group map that the substructures are also given.
				if (owner.previousProvider != null && owner.previousProvider.Get(item) != null)
				{
					return owner.previousProvider.GetDouble(item);
				}
				return fallback.GetDouble(item);
			}

			public override object Get(object item)
			{
				if (owner.previousProvider != null && owner.previousProvider.Get(item) != null)
				{
					return owner.previousProvider.Get(item);
				}
				return fallback.Get(item);
			}
		}

		private class NodePair
		{
			internal readonly rAp6 Source;
			internal readonly rAp6 Target;
			internal readonly bool Directed;
			private readonly object category;
			private bool shared;

			internal NodePair(rAp6 first, rAp6 second, object category, bool directed)
			{
				// Undirected pairs sort their ends by mApJ, so the same two nodes give one key
				// either way round; with mApJ values 7 and 3, the node with 3 becomes Source.
				// Directed pairs keep the path order.
				bool keepOrder = directed || first.mApJ() < second.mApJ();
				Source = keepOrder ? first : second;
				Target = keepOrder ? second : first;
				this.category = category;
				Directed = directed;
			}

			internal virtual bool IsShared()
			{
				return shared;
			}

			internal virtual void SetShared(bool value)
			{
				shared = value;
			}

			public override bool Equals(object obj)
			{
				if (this == obj)
				{
					return true;
				}
				if (obj == null || GetType() != obj.GetType())
				{
					return false;
				}
				NodePair other = (NodePair)obj;
				if (Directed != other.Directed)
				{
					return false;
				}
				if (!Source.Equals(other.Source))
				{
					return false;
				}
				if (!Target.Equals(other.Target))
				{
					return false;
				}
				return category.Equals(other.category);
			}

			public override int GetHashCode()
			{
				int hash = Source.GetHashCode();
				hash = 31 * hash + Target.GetHashCode();
				hash = 31 * hash + (category != null ? category.GetHashCode() : 0);
				// shared is left out of both equality and hash, so calling SetShared on a pair
				// already used as a dictionary key does not change its lookup.
				hash = 31 * hash + (Directed ? 1 : 0);
				return hash;
			}
		}
	}
}
