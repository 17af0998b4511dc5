/*
 * The core layout contract: CanLayout tests whether an rcfjphdgcmr graph is accepted, and DoLayout
 * performs the layout on it.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ILayouter
	{
		bool CanLayout(rcfjphdgcmr graph);

		void DoLayout(rcfjphdgcmr graph);
	}
}
