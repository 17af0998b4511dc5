/*
 * Declares the handler signature for canvas events and their arguments.
 */
using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas
{
	public delegate void CanvasEventHandler(object src, CanvasEventArgs args);
}
