/*
 * Defines a test of whether an object lies inside a selection box, given a context.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IBoxSelectable
	{
		bool IsInBox(RectD box, [NotNull] ICanvasContext ctx);
	}
}
