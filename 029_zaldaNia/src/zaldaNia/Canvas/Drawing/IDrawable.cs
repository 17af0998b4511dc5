/*
 * Declares something that paints itself onto a WPF DrawingContext, together with a matching
 * delegate.
 */
using System.Windows.Media;


namespace zaldaNia.Canvas.Drawing
{
	public interface IPaintable
	{
		void Paint(DrawingContext g, ICanvasDrawingContext ctx);
	}

	public delegate void PaintHandler(DrawingContext g, ICanvasDrawingContext context);
}
