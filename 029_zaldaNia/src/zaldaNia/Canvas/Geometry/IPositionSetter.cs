/*
 * Defines write-only access to an X and Y position.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IPositionSetter
	{
		double X { set; }

		double Y { set; }
	}
}
