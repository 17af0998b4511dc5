/*
 * Defines an object that can be moved by a delta, with a boolean result.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IMovable
	{
		bool MoveBy(Geometry.Structs.PointD delta);
	}
}
