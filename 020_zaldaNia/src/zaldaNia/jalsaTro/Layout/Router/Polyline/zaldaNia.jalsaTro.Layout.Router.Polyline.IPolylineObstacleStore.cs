/*
 * Extends the obstacle source with Initialize from an obstacle list and bounds, per-cell and
 * per-obstacle queries, and Clear.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPolylineObstacleStore: IPolylineObstacleSource
	{
		void Initialize(zaldaNia.jalsaTro.Util.IList obstacles, zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRect bounds);

		zaldaNia.jalsaTro.Util.IList GetCellObstacles(PolylineCell cell);

		zaldaNia.jalsaTro.Util.IList Query(Obstacle obstacle);

		void Clear();
	}
}
