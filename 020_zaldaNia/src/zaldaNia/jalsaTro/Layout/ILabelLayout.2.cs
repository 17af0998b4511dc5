/*
 * A base label layout that exposes a plain agfhklnqkd Box, a khnnrerelkotbmkkkp OrientedBox and a
 * settable UserData object.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface ILabelLayout
	{
		agfhklnqkd Box { get; }

		khnnrerelkotbmkkkp OrientedBox { get; }

		object UserData { get; set; }
	}
}
