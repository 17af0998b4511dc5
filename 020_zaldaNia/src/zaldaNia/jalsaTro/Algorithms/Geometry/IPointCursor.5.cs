/*
 * Cursor over Point2D values that adds to the base cursor a typed accessor for the current
 * element.
 */
using zaldaNia.jalsaTro.Util;
using zaldaNia.jalsaTro.Util.Geom;
using Point=zaldaNia.jalsaTro.Algorithms.Geometry.Point2D;
namespace zaldaNia.jalsaTro.Algorithms.Geometry
{
	/// <summary>
	/// Enumerates Point instances
	/// </summary>
	public interface IPointCursor: ICursor
	{
		Point2D Point
		{ get; }
	}
}
