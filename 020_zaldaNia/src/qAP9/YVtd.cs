/*
 * Runs LlUU, passing the negated enabled flag to QjQb, then moves all nodes so the bounds origin
 * returns to where it was before the layout; if it went from (0, 0) to (12, -4), every node shifts
 * by (-12, 4).
 */
using zaldaNia.Algorithms;

namespace qAP9
{
    internal class YVtd : IVCf
	{
		private readonly LlUU layouter;
		private bool enabled;

		internal YVtd()
		{
			layouter = new LlUU();
		}

		public virtual bool a()
		{
			return enabled;
		}

		public virtual void a(bool value)
		{
			enabled = value;
		}

		protected internal override void yjWw(LqyC graph)
		{
			fhpl before = GetBoundsOrigin(graph);
			layouter.QjQb(!enabled);
			layouter.ApplyLayout(graph);
			fhpl after = GetBoundsOrigin(graph);
			if (before.rhp3 != after.rhp3 || before.LhpO != after.LhpO)
			{
				VlAI.clVP(graph, graph.Vjbm(), before.rhp3 - after.rhp3, before.LhpO - after.LhpO);
			}
		}

		private static fhpl GetBoundsOrigin(LqyC graph)
		{
			DqDb bounds = VlAI.slVu(graph, graph.Vjbm());
			return new fhpl(bounds.djsi, bounds.pjsN);
		}
	}
}
