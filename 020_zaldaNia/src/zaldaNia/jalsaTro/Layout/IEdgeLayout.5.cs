/*
 * Edge geometry as an indexed list of points that can be read, set, appended or cleared, plus
 * settable source and target points.
 */
using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Algorithms.Geometry;
using Point=zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
namespace zaldaNia.jalsaTro.Layout
{
	public interface IEdgeLayout
	{
		int PointCount();
		Point GetPoint(int index);
		void SetPoint(int index, double x, double y);
		void AddPoint(double x, double y);
		void ClearPoints();
		
		Point SourcePoint
		{ get; set; }

		Point TargetPoint
		{ get; set; }
	}
}
