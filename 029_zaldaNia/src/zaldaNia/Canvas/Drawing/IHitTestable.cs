/*
 * Declares a point hit test against a canvas context, both as an interface and as a delegate.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IHitTestable
	{
        bool IsHit(PointD p, [NotNull] ICanvasContext ctx);
	}

	public delegate bool PointHitTest(PointD location, ICanvasContext context);
}
