/*
 * Read access to obstacles, either per PolylineCell or by rectangle query, plus the overall
 * BoundingRect.
 */
namespace zaldaNia.jalsaTro.Layout.Router.Polyline
{
	public interface IPolylineObstacleSource
	{
		zaldaNia.jalsaTro.Util.IList GetObstacles(PolylineCell cell);

		zaldaNia.jalsaTro.Util.IList Query(zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRect rect);

		zaldaNia.jalsaTro.Algorithms.Geometry.BoundingRect Bounds{get;}
	}
}
