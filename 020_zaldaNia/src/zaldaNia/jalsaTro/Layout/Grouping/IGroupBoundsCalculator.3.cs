/*
 * Computes an ilehkobbtkt bounds value for a group node from its nntcqfst children within a graph.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Util.Geom;

namespace zaldaNia.jalsaTro.Layout.Grouping
{
	public interface IGroupBoundsCalculator
	{
		ilehkobbtkt CalculateBounds(rcfjphdgcmr graph, Node groupNode, nntcqfst children);
	}
}
