/*
 * Combines position reading and writing into an X and Y that can be both read and written.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IPositionable : IPositionProvider, IPositionSetter
	{
		new double X { get; set; }

		new double Y { get; set; }
	}
}
