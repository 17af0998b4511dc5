/*
 * Orders nodes by an iterative depth-first search over the edges that pass edgeFilter, or over all
 * edges when it is null. The search starts only from nodes with no qualifying incoming edges. Each
 * node is pushed once to open it and popped a second time to finish it, and is passed to
 * result.bqOR when finished. Nodes reachable only through cycles have no start node, so they never
 * appear.
 */
using zaldaNia.Algorithms;
namespace qAP9
{
	internal class TopologicalSort
	{
		/// <summary>
		/// Unvisited is null, so nodes with no entry in the new map read as unvisited.
		/// </summary>
		private static readonly object Unvisited = null;
		private static readonly object InProgress = new object();
		private static readonly object Finished = new object();
		public static Cqsf Sort(Graph graph, XqXT edgeFilter)
		{
			Cqsf stack = new Cqsf();
			Cqsf result = new Cqsf();
			NqCc states = graph.IjbT();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				int incomingCount = 0;
				if (edgeFilter == null)
				{
					incomingCount = node.YAp5();
				}
				else
				{
					fqJR incoming = node.mApB(null);
					while (incoming.vj5N())
					{
						if (edgeFilter.GetBool(incoming.SjnK))
						{
							incomingCount++;
						}
						incoming.fj57();
					}
				}
				// Only nodes with zero counted incoming edges start a search; a node with one
				// incoming edge is reached through it instead.
				if (incomingCount == 0)
				{
					stack.zqOU(node);
					while (!stack.kqOp())
					{
						rAp6 current = (rAp6)stack.WqO9();
						// The second pop of a node that is in progress finishes it; a node that
						// was pushed twice and is already finished matches neither branch and is
						// skipped.
						if (states.Get(current) == InProgress)
						{
							states.Set(current, Finished);
							result.bqOR(current);
						}
						else if (states.Get(current) == Unvisited)
						{
							states.Set(current, InProgress);
							stack.zqOU(current);
							fqJR outgoing = current.BApE(null);
							while (outgoing.vj5N())
							{
								Edge edge = outgoing.SjnK;
								if (edgeFilter == null || edgeFilter.GetBool(edge))
								{
									rAp6 target = edge.Target;
									if (states.Get(target) == Unvisited)
									{
										stack.zqOU(target);
									}
								}
								outgoing.fj57();
							}
						}
					}
				}
				nodes.fj57();
			}
			graph.Djb6(states);
			return result;
		}
	}
}
