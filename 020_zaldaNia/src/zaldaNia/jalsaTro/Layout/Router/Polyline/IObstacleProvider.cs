/*
 * Extends ISpatialObstacleSource so that an obstacle list can be loaded together with bounds. It
 * also adds queries for the obstacles blocking a cell and the neighbours of an obstacle, and it
 * can be cleared.
 */
using zaldaNia.jalsaTro.Algorithms.Geometry;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IObstacleProvider : ISpatialObstacleSource
	{
		void SetObstacles(IList obstacles, agfhklnqkd bounds);

		IList GetBlockingObstacles(mcqtgdiiqjisc cell);

		IList GetObstacleNeighbours(frabksmo obstacle);

		void Clear();
	}
}
