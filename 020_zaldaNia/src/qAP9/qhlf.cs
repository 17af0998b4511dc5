/*
 * Tests whether a graph can be two-colored by walking it with a VAWB traversal and marking nodes
 * Red or Blue in a node map. Xhlw borrows a map from the graph and hands it back afterward. YhlZ
 * writes into the caller's map and keeps any marks already present.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	
	public static class qhlf
	{
		internal class BipartitionMarker : VAWB
		{
			internal NqCc marks;

			internal bool isBipartite = true;

			internal BipartitionMarker(NqCc markMap)
			{
				marks = markMap;
			}

			protected override void djNo(rAp6 node, int number)
			{
				if (marks.Get(node) == null)
				{
					marks.Set(node, Red);
				}
			}

			protected override void ajNt(zaldaNia.Algorithms.Edge edge, rAp6 node, bool flag)
			{
				rAp6 opposite = edge.jAye(node);
				if (marks.Get(node) == null)
				{
					// An unmarked node gets the color opposite to the node at the other end of the
					// edge.
					marks.Set(node, (marks.Get(opposite) == Red) ? Blue : Red);
				}
				else if (marks.Get(node) == marks.Get(opposite))
				{
					// An edge whose two ends share a color means the graph is not bipartite. The
					// traversal still runs to the end.
					isBipartite = false;
				}
			}
		}

		[NotNull]
		public static readonly object Red = "RED";

		[NotNull]
		public static readonly object Blue = "BLUE";

		public static bool Xhlw([NotNull] zaldaNia.Algorithms.Graph graph)
		{
			NqCc markMap = graph.IjbT();
			bool result = YhlZ(graph, markMap);
			graph.Djb6(markMap);
			return result;
		}

		public static bool YhlZ([NotNull] zaldaNia.Algorithms.Graph graph, [NotNull] NqCc markMap)
		{
			BipartitionMarker marker = new BipartitionMarker(markMap);
			marker.Start(graph);
			return marker.isBipartite;
		}
	}
}
