/*
 * Runs LlUU with (HlU3)2 passed to QjQb and the angle converted by ih1s.dh1Z. Before the layout it
 * moves the graph so the chosen origin, or the bounds origin if none is set, sits at (0, 0), and
 * afterwards it moves the graph back. With origin (10, 5), nodes shift by (-10, -5) before the
 * layout and by (10, 5) after; a zero origin skips both moves.
 */
using zaldaNia.Algorithms;
using zaldaNia.Algorithms.Geometry;

namespace qAP9
{
    internal class vVLB : IVCf
	{
		private readonly LlUU layouter;
		private double angle;
		private fhpl origin;

		internal vVLB()
		{
			layouter = new LlUU();
		}

		public virtual double a()
		{
			return angle;
		}

		public virtual void a(double value)
		{
			angle = value;
		}

		public virtual fhpl b()
		{
			return origin;
		}

		public virtual void a(fhpl value)
		{
			origin = value;
		}

		protected internal override void yjWw(LqyC graph)
		{
			fhpl offset = origin == null ? GetBoundsOrigin(graph) : origin;
			if (offset.rhp3 != 0 || offset.LhpO != 0)
			{
				VlAI.clVP(graph, graph.Vjbm(), -offset.rhp3, -offset.LhpO);
			}
			layouter.QjQb((HlU3)2);
			layouter.pjQN(ih1s.dh1Z(angle));
			layouter.ApplyLayout(graph);
			if (offset.rhp3 != 0 || offset.LhpO != 0)
			{
				VlAI.clVP(graph, graph.Vjbm(), offset.rhp3, offset.LhpO);
			}
		}

		private static fhpl GetBoundsOrigin(LqyC graph)
		{
			DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
			return new fhpl(bounds.djsi, bounds.pjsN);
		}
	}
}
