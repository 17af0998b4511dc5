/*
 * Takes out of the structure's graph every edge for which gAy7() holds, keeping them in a list,
 * and later adds each one back. For each re-added edge it picks one of two structure call
 * sequences, depending on whether EApx() on the edge's source is zero.
 */
namespace qAP9
{
	using Edge = zaldaNia.Algorithms.Edge;
	using Graph = zaldaNia.Algorithms.Graph;
	internal class IVOu
	{
		public IVOu(XV3n structure)
		{
			hiddenEdges = new Phhn();
			this.structure = structure;
		}

		/// <summary>
		/// Must run before b(), which re-adds only the edges collected here.
		/// </summary>
		public virtual void a()
		{
			Graph graph = structure.j();
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				if (cursor.SjnK.gAy7())
				{
					// The edge is stored before it leaves the graph so that b() can add the same
					// object back.
					hiddenEdges.zqOU(cursor.SjnK);
					graph.xjbP(cursor.SjnK);
				}
				cursor.fj57();
			}
		}

		public virtual void b()
		{
			Graph graph = structure.j();
			fqJR cursor = hiddenEdges.thhs();
			while (cursor.vj5N())
			{
				Edge edge = cursor.SjnK;
				if (edge.Source.EApx() == 0)
				{
					graph.Ajbj(edge);
					structure.GjMK(edge);
					structure.cjdR();
					structure.d(structure.Kj26().eu());
				}
				else
				{
					Edge reference = null;
					fqJR adjacent = edge.Source.BApE(null);
					while (adjacent.vj5N())
					{
						// The first adjacent edge is the fallback reference; any later one whose
						// cjdR(...).b().lj5o equals one replaces it, so the last such edge wins.
						if (reference == null)
						{
							reference = adjacent.SjnK;
						}
						if (structure.cjdR(adjacent.SjnK).b().lj5o == 1)
						{
							reference = adjacent.SjnK;
						}
						adjacent.fj57();
					}
					graph.Ajbj(edge);
					structure.b(reference, edge);
					structure.n();
				}
				cursor.fj57();
			}
		}

		private Phhn hiddenEdges;
		private XV3n structure;
	}
}
