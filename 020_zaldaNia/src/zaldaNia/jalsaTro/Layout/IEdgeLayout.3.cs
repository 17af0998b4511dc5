/*
 * Describes an edge path as a settable source point, a settable target point and a separate
 * indexed list of hjblml points that can be read, set, appended to or cleared.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout
{
	public interface IEdgeLayout
	{
		hjblml SourcePoint { get; set; }

		hjblml TargetPoint { get; set; }

		int PointCount();

		hjblml GetPoint(int index);

		void SetPoint(int index, double x, double y);

		void AddPoint(double x, double y);

		void ClearPoints();
	}
}
