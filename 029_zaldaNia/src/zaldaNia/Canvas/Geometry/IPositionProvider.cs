/*
 * Defines read-only access to an X and Y position.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IPositionProvider
	{
		double X { get; }

		double Y { get; }
	}
}
