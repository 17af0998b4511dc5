using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using System.Linq;

namespace qAP9
{
	/// <summary>
	/// class for general algorithms using Paths or Edge arrays in JalsaTro
	/// </summary>
	internal static class uqXE
	{
		/// <summary>
		/// Enumerates all paths from <c>source</c> to <c>target</c>.
		/// </summary>
		/// <param name="graph">the graph context for the path search</param>
		/// <param name="source">the path's source node</param>
		/// <param name="target">the path's target node</param>
		/// <param name="shortestRoute">selects how the edges excluded from the search are determined</param>
		/// <param name="filter">an optional predicate deciding which of the found paths are reported</param>
		/// <returns>an array of new <see cref="T:zaldaNia.Algorithms.Path" /> instances</returns>
		internal static Phhn[] a(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, bool shortestRoute, System.Predicate<Phhn> filter)
		{
			Lqf3 paths = new Lqf3();
			WVYw enumerator = new bqXe(graph, source, target, shortestRoute, filter);
			while (enumerator.vj5N())
			{
				paths.Add(enumerator.sj55);
				enumerator.fj57();
			}
			return (Phhn[])paths.ru(new Phhn[paths.get_Count()]);
		}

		/// <summary>
		/// Returns an enumeration over all paths from <c>source</c> to <c>target</c>.
		/// </summary>
		/// <param name="graph">the graph containing the paths</param>
		/// <param name="source">the source for the paths to construct</param>
		/// <param name="target">the target for the paths to construct</param>
		/// <param name="shortestRoute">selects how the edges excluded from the search are determined</param>
		internal static WVYw b(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, bool shortestRoute)
		{
			return new bqXe(graph, source, target, shortestRoute, null);
		}

		/// <summary>
		/// Creates an edge mask marking the edges that the path search between <c>source</c> and <c>target</c> skips.
		/// </summary>
		/// <param name="graph">the graph</param>
		/// <param name="source">the search's start node.</param>
		/// <param name="target">the target node for paths to create</param>
		/// <param name="shortestRoute">if true, edges are marked by the node components of the graph joined by an edge between target and source.
		/// Otherwise, edges are marked by the edge components that do not occur on a path between source and target.</param>
		/// <returns>a mask marking edges as described above.</returns>
		internal static IDataProvider a(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, bool shortestRoute)
		{
			XqXT mask = uhOT.BhOM(new bool[graph.E]);
			if (shortestRoute)
				MarkRouteEdges(graph, source, target, mask);
			else
				MarkDetourEdges(graph, source, target, mask);
			return mask;
		}

		private static void MarkRouteEdges(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, XqXT mask)
		{
			zaldaNia.Algorithms.Edge edge = graph.fjbV(target, source);
			NqCc components = uhOT.lhOB(new int[graph.qAm8()]);
			AhRC.hhRQ(graph, components);
			graph.kjbl(edge);
			int sourceComponent = components.GetInt(source);
			int targetComponent = components.GetInt(target);
			zaldaNia.Algorithms.Edge current;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				current = edges.SjnK;
				if (targetComponent != sourceComponent
					|| components.GetInt(current.Source) != sourceComponent
					|| components.GetInt(current.Target) != sourceComponent)
				{
					mask.SetBool(current, true);
				}
			}
		}

		private static void MarkDetourEdges(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, XqXT mask)
		{
			XqXT components = uhOT.KhOi(new int[graph.E]);
			AhRC.WhRD(graph, components, null);
			Phhn path = null;
			if (target == source)
				path = new Phhn(source.QApv());
			else
				path = thjb.Khji(graph, source, target, false);
			ISet<object> pathComponents = new oqwb();
			for (fqJR pathEdges = path.thhs(); pathEdges.vj5N(); pathEdges.fj57())
			{
				pathComponents.Add(components.GetInt(pathEdges.SjnK));
			}
			zaldaNia.Algorithms.Edge current;
			for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
			{
				current = edges.SjnK;
				if (!pathComponents.Contains(components.GetInt(current)))
				{
					mask.SetBool(current, true);
				}
			}
		}

		internal class bqXe : WVYw
		{
			/// <summary>
			/// graph instance for path enumeration
			/// </summary>
			internal readonly zaldaNia.Algorithms.Graph graph;
			/// <summary>
			/// the search's start node
			/// </summary>
			internal readonly rAp6 source;
			/// <summary>
			/// the path's end node
			/// </summary>
			internal readonly rAp6 target;
			/// <summary>
			/// selects the edge cursors and the excluded edges
			/// </summary>
			internal readonly bool shortestRoute;
			/// <summary>
			/// the next path to report
			/// </summary>
			internal Phhn next;
			/// <summary>
			/// current path
			/// </summary>
			private Phhn currentPath;
			/// <summary>
			/// node stack
			/// </summary>
			private Cqsf nodeStack;
			/// <summary>
			/// visited mask
			/// </summary>
			private NqCc visited;
			/// <summary>
			/// edge cursor array
			/// </summary>
			private NqCc edgeCursors;
			/// <summary>
			/// optional callback deciding which paths are reported
			/// </summary>
			private System.Predicate<Phhn> pathFilter;
			/// <summary>
			/// edge mask for edges skipped by the search
			/// </summary>
			private IDataProvider excludedEdges;

			internal bqXe(zaldaNia.Algorithms.Graph graph, rAp6 source, rAp6 target, bool shortestRoute, System.Predicate<Phhn> filter)
			{
				if (graph == null || source == null || target == null)
					throw new ArgumentException("Arguments need to be non-null");
				excludedEdges = uqXE.a(graph, source, target, shortestRoute);
				this.graph = graph;
				this.source = source;
				this.target = target;
				this.shortestRoute = shortestRoute;
				pathFilter = filter;
				nj5c();
			}

			public virtual void nj5c()
			{
				visited = uhOT.EhOE(new bool[graph.qAm8()]);
				object[] cursors = new fqJR[graph.qAm8()];
				edgeCursors = uhOT.WhOe(cursors);
				for (gqJh nodes = graph.Vjbm(); nodes.vj5N(); nodes.fj57())
				{
					rAp6 node = nodes.qjnJ;
					edgeCursors.Set(node, shortestRoute ? node.BApE(null) : node.QApv());
				}
				nodeStack = new Cqsf();
				visited.SetBool(source, true);
				nodeStack.zqOU(source);
				currentPath = new Phhn();
				next = FindNextPath();
			}

			public virtual void fj57() => next = FindNextPath();

			private Phhn FindNextPath()
			{
				while (!nodeStack.kqOp())
				{
					rAp6 node = nodeStack.GqsS();
					fqJR cursor = (fqJR)edgeCursors.Get(node);
					while (cursor.vj5N())
					{
						zaldaNia.Algorithms.Edge edge = cursor.SjnK;
						if (excludedEdges != null && excludedEdges.GetBool(edge))
						{
							cursor.fj57();
							continue;
						}
						rAp6 opposite = edge.jAye(node);
						if (opposite != target)
						{
							if (visited.GetBool(opposite))
							{
								cursor.fj57();
							}
							else
							{
								visited.SetBool(opposite, true);
								nodeStack.zqOU(node);
								currentPath.Add(edge);
								cursor.fj57();
								cursor = (fqJR)edgeCursors.Get(opposite);
								node = opposite;
							}
							continue;
						}
						if (source == target && !currentPath.kqOp() && edge == currentPath.RhhD())
						{
							cursor.fj57();
							continue;
						}
						currentPath.Add(edge);
						cursor.fj57();
						if (pathFilter == null || pathFilter(currentPath))
						{
							nodeStack.zqOU(node);
							Phhn result = new Phhn(currentPath);
							currentPath.NqOT();
							return result;
						}
						currentPath.NqOT();
					}
					if (!currentPath.kqOp())
					{
						currentPath.WqOM(currentPath.TqOI);
					}
					visited.SetBool(node, false);
					cursor.nj5c();
				}
				return null;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual object Mj5x() => next;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual bool vj5N() => next != null;

			[System.Runtime.CompilerServices.SpecialName]
			public virtual int Qjek()
			{
				int count = 0;
				WVYw enumerator = new bqXe(graph, source, target, shortestRoute, pathFilter);
				while (enumerator.vj5N())
				{
					++count;
					enumerator.fj57();
				}
				return count;
			}

			public virtual void wj5d() => throw new System.NotSupportedException();

			public virtual void pj5k() => throw new System.NotSupportedException();
		}
	}
}
