/*
 * Converts points between world and view coordinates and from world to intermediate coordinates,
 * alongside type lookup.
 */
namespace jhp8
{
	public interface ICoordinateContext : fhdB, ILookup
	{
		zaldaNia.Geometry.PointD WorldToView(zaldaNia.Geometry.PointD point);

		zaldaNia.Geometry.PointD ViewToWorld(zaldaNia.Geometry.PointD point);

		zaldaNia.Geometry.PointD WorldToIntermediate(zaldaNia.Geometry.PointD point);
	}
}
