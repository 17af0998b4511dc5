/*
 * Lists the shapes that grid points can be drawn as: dots, crosses or lines.
 */
namespace zaldaNia.Canvas.Drawing
{
	public enum GridPointStyle
	{
		Dots = 0,

		Crosses = 1,

		Lines = 2
	}
}
