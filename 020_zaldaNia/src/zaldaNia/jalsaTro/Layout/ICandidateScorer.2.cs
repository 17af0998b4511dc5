/*
 * Maps one gkrsklnglcadbp candidate to a double score through a single Score method.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ICandidateScorer
	{
		double Score(gkrsklnglcadbp candidate);
	}
}
