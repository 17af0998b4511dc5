/*
 * Searches a graph for groups of at least size nodes, with size defaulting to 4, whose members are
 * all linked, and returns each as a thYK tagged 4. After rejecting graphs with too few nodes or
 * edges, it hides edges through the base class and Wqon, and hides nodes whose EApx() is below
 * size-1. It then works one component at a time, visiting nodes by descending EApx(). A node and
 * its unmarked neighbors are accepted when the neighbors are fully linked, or once one neighbor
 * whose exclusion leaves the rest fully linked is dropped. Accepted nodes are marked and never
 * reused.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class cqoW : Wqoo
	{
		public cqoW()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual int a()
		{
			return size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(int value)
		{
			this.size = value;
		}

		internal override IList<object> Gjn0(Graph graph)
		{
			Lqf3 result = new Lqf3();
			// size nodes need size(size-1)/2 edges, 6 for the default 4, so smaller graphs return
			// an empty list at once.
			int requiredEdges = size * (size - 1) / 2;
			if (graph.yAmf() < size || graph.vAmy() < requiredEdges)
			{
				return result;
			}
			chOO hider = new chOO(graph);
			this.a(graph, hider);
			Wqon.a(graph, hider, false);
			int minDegree = size - 1;
			for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
			{
				rAp6 node = nodes.qjnJ;
				if (node.EApx() < minDegree)
				{
					hider.xjbP(node);
				}
			}
			IList<object> components = this.a(graph);
			GhOA componentHider = null;
			if (components.Count > 1)
			{
				IDataProvider componentMap = graph.ijb7(bhYQ.RhuR);
				componentHider = new GhOA(graph, componentMap);
			}
			IIterator componentCursor = mqf8.c<object>(components);
			while (componentCursor.HasNext())
			{
				object component = componentCursor.Next();
				if (componentHider != null)
				{
					componentHider.OY6v(component);
				}
				Cqsf sortedNodes = new Cqsf(graph.Vjbm());
				sortedNodes.iqOg(new DegreeComparer());
				NqCc marked = uhOT.chOk();
				for (gqJh cursor = sortedNodes.iqsw(); cursor.vj5N(); cursor.fj57())
				{
					rAp6 node = cursor.qjnJ;
					if (marked.GetBool(node))
					{
						continue;
					}
					Cqsf neighbors = GetUnmarkedNeighbors(node, marked);
					int count = neighbors.Count;
					if (count < minDegree)
					{
						continue;
					}
					int fullEdges = count * (count - 1) / 2;
					int edgeCount = CountEdges(neighbors, null);
					// An accepted group can exceed size: a node with five fully linked unmarked
					// neighbors yields six nodes.
					if (fullEdges == edgeCount)
					{
						Cqsf clique = new Cqsf(node);
						clique.WqOY(neighbors);
						result.Add(new thYK((sbyte)4, clique));
						MarkAll(clique, marked);
					}
					else if (count >= size)
					{
						// With 4 neighbors and 5 of 6 possible edges, reducedEdges is 3, and a
						// neighbor whose exclusion leaves exactly 3 edges is dropped.
						int reducedEdges = (count - 1) * (count - 1 - 1) / 2;
						if (edgeCount > reducedEdges)
						{
							for (gqJh candidates = neighbors.iqsw(); candidates.vj5N(); candidates.fj57())
							{
								if (CountEdges(neighbors, candidates.qjnJ) == reducedEdges)
								{
									neighbors.GqON(candidates);
									Cqsf clique = new Cqsf(node);
									clique.WqOY(neighbors);
									result.Add(new thYK((sbyte)4, clique));
									MarkAll(clique, marked);
									break;
								}
							}
						}
					}
				}
			}
			if (componentHider != null)
			{
				componentHider.xY6i();
			}
			hider.xY6i();
			return result;
		}

		private static void MarkAll(Cqsf nodes, NqCc marked)
		{
			gqJh cursor = nodes.iqsw();
			while (true)
			{
				if (!cursor.vj5N())
				{
					break;
				}
				marked.SetBool(cursor.qjnJ, true);
				cursor.fj57();
			}
		}

		private static Cqsf GetUnmarkedNeighbors(rAp6 node, IDataProvider marked)
		{
			Cqsf neighbors = new Cqsf();
			for (gqJh cursor = node.HApe(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 neighbor = cursor.qjnJ;
				if (!marked.GetBool(neighbor))
				{
					neighbors.Add(neighbor);
				}
			}
			return neighbors;
		}

		/// <summary>
		/// Ignores excluded both as a start and as an end; null excludes nothing.
		/// </summary>
		private static int CountEdges(Cqsf nodes, rAp6 excluded)
		{
			int count = 0;
			oqwb members = new oqwb((ICollection<object>)nodes);
			members.Remove(excluded);
			for (gqJh cursor = nodes.iqsw(); cursor.vj5N(); cursor.fj57())
			{
				rAp6 node = cursor.qjnJ;
				if (node.Equals(excluded))
				{
					continue;
				}
				for (fqJR edges = node.BApE(null); edges.vj5N(); edges.fj57())
				{
					if (members.Contains(edges.SjnK.Target))
					{
						count++;
					}
				}
			}
			return count;
		}

		private sealed class DegreeComparer : IComparer<object>
		{
			public DegreeComparer()
			{
			}

			/// <summary>
			/// Negating the comparison sorts nodes from highest to lowest EApx().
			/// </summary>
			public int Compare(object first, object second)
			{
				return -aA0I.a(((rAp6)first).EApx(), ((rAp6)second).EApx());
			}
		}

		private int size = 4;
	}
}
