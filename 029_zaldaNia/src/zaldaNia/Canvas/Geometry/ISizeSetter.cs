/*
 * Defines write-only width and height.
 */
namespace zaldaNia.Canvas.Geometry
{
	public interface ISizeSetter
	{
		double Width { set; }

		double Height { set; }
	}
}
