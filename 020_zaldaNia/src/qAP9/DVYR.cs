/*
 * Embeds a graph by traversing it from Start; each non-tree edge reported to ajNt is hidden from
 * the graph and recorded, the remaining edges go to GjMK, and e returns the recorded edges.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	internal class DVYR : VAWB, VVjk
	{
		public virtual void Dj53(XV3n planarInformation)
		{
			this.graph = planarInformation.j();
			this.Start(this.graph);
			fqJR edges = this.graph.Cjbp();
			edges.wj5d();
			while (edges.vj5N())
			{
				planarInformation.GjMK(edges.SjnK);
				edges.pj5k();
			}
			planarInformation.cjdR();
			planarInformation.d(planarInformation.cjdR(edges.SjnK));
		}

		public virtual Phhn e()
		{
			return this.removedEdges;
		}

		protected override void ajNt(Edge edge, rAp6 info, bool treeEdge)
		{
			if (!treeEdge)
			{
				this.removedEdges.Add(edge);
				info.Graph.xjbP(edge);
			}
		}

		private Phhn removedEdges = new Phhn();

		private zaldaNia.Algorithms.Graph graph = null;
	}
}
