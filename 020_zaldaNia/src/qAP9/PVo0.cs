/*
 * Runs an rlDQ layout on the graph after zeroing IjXY and four RjtC settings, enabling wjkB and
 * turning off VjaZ on mji6.
 */
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <seealso cref="T:qAP9.jAYF" />
	internal class PVo0 : jAYF
	{
		public virtual void ApplyLayout(LqyC graph)
		{
			rlDQ layout = new rlDQ();
			layout.IjXY(0.0);
			ula6 settings = layout.RjtC;
			settings.aYHr(0.0);
			settings.VjzF(0.0);
			settings.IjNQ(0.0);
			settings.OjNS(0.0);
			layout.wjkB(true);
			((FlA5)(object)layout.mji6).VjaZ(false);
			layout.ApplyLayout(graph);
		}
	}
}
