/*
 * Combines size reading and writing into a width and height that can be both read and written.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface IResizable : ISizeProvider, ISizeSetter
	{
		new double Width { get; set; }

		new double Height { get; set; }
	}
}
