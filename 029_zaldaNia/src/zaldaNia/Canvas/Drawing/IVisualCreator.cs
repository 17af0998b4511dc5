/*
 * Defines how a WPF Visual is created for drawing and how it is updated from a previous one; both
 * methods may return null.
 */
using System.Windows.Media;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Drawing
{
	public interface IVisualCreator
	{
        [CanBeNull]
        Visual CreateVisual(ICanvasDrawingContext ctx);

        [CanBeNull]
        Visual UpdateVisual(ICanvasDrawingContext ctx, Visual oldVisual);
	}
}
