/*
 * Defines a test of whether a shape contains a point.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IContainsTest
	{
		bool Contains(Structs.PointD location);
	}
}
