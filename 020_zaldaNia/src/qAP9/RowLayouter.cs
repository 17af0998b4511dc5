/*
 * Places each node of the graph along one row, each taking its diagonal plus spacing, then sets
 * every y to the largest half diagonal.
 */
using System;

namespace qAP9
{
	internal class RowLayouter : IVCf
	{
		public RowLayouter()
		{
		}

		public virtual double Spacing
		{
			get
			{
				return this.spacing;
			}
			set
			{
				this.spacing = value;
			}
		}

		protected internal override void yjWw(LqyC graph)
		{
			double x = 0;
			double maxHalfDiagonal = 0;
			gqJh nc = graph.Vjbm();
			while (nc.vj5N())
			{
				rAp6 node = nc.qjnJ;
				double halfDiagonal = GenTreeUtils.GetDiagonal(graph, node) * 0.5;
				maxHalfDiagonal = Math.Max(maxHalfDiagonal, halfDiagonal);
				// Each center sits half a diagonal past the previous gap: diagonals 10 and 6 with
				// spacing 5 give x = 5 and x = 18.
				x += halfDiagonal;
				graph.djKu(node, x, 0);
				x += halfDiagonal + this.spacing;
				nc.fj57();
			}
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				// A second pass is needed because the largest half diagonal is known only after
				// the first pass; x is kept from ajKU(node).
				graph.djKu(node, graph.ajKU(node), maxHalfDiagonal);
				nodes.fj57();
			}
		}

		private double spacing = 5;
	}
}
