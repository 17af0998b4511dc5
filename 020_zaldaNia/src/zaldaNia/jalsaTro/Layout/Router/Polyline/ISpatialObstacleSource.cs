/*
 * A spatial query contract that returns obstacles for a cell or inside a rectangle. Bounds uses
 * the same agfhklnqkd type as the rect parameter.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface ISpatialObstacleSource
	{

		IList GetCellObstacles(mcqtgdiiqjisc cell);

		IList GetObstaclesInRect(agfhklnqkd rect);

		agfhklnqkd Bounds
		{
			get;
		}
	}
}
