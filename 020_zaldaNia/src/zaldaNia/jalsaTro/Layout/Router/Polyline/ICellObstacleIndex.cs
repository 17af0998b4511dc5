/*
 * Returns the obstacles of a cell or of a rectangle, plus an overall bounds rectangle.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ICellObstacleIndex
	{
		IList GetObstaclesOfCell(LayoutCell cell);
		IList GetObstaclesInRect(YRectangle rect);
		YRectangle Bounds { get; }
	}
}
