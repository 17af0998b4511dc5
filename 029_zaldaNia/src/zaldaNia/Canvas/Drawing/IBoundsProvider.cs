/*
 * Defines an object that reports its bounding rectangle for a non-null canvas context.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IBoundsProvider
	{
        RectD GetBounds([NotNull] ICanvasContext ctx);
	}
}
