using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Utility class to convert a cyclic graph into a DAG.
	/// </summary>
	internal class mqP3
	{

		private mqP3()
		{
		}

		/// <summary>
		/// Conceptually breaks all back arcs. Reverses all edges that start with a higher ranked node and end in a lower ranked one.
		/// </summary>
		/// <param name="graph">The graph that contains edges to be reversed.</param>
		/// <param name="rank">The hierarchical ranks that are to be used to distinguish forward arcs from backward arcs.</param>
		/// <returns>The list of edges being reversed</returns>
		public static Phhn a(Graph graph, NqCc rank)
		{
			Phhn reversedEdges = new Phhn();
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				if (rank.GetInt(edge.Source) > rank.GetInt(edge.Target))
				{
					graph.ReverseEdge(edge);
					reversedEdges.zqOU(edge);
				}
				cursor.fj57();
			}
			return reversedEdges;
		}

		/// <summary>
		/// Undoes the effect of <see cref="a(Graph, NqCc)"/>.
		/// </summary>
		/// <param name="graph">The graph that contains edges to be restored.</param>
		/// <param name="reversedEdges">The list of edges to be reversed.</param>
		public static void a(Graph graph, Phhn reversedEdges)
		{
			fqJR cursor = reversedEdges.thhs();
			while (cursor.vj5N())
			{
				graph.ReverseEdge(cursor.SjnK);
				cursor.fj57();
			}
		}
	}
}
