/*
 * Defines a test of whether an object is visible within a clip rectangle.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IVisibilityTest
	{
		bool IsVisible(RectD clip, [NotNull] ICanvasContext ctx);
	}
}
