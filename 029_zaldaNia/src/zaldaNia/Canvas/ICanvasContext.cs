/*
 * Defines the context for canvas queries: a lookup source that also gives zoom and hit-test
 * radius.
 */
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;

namespace zaldaNia.Canvas
{
	public interface ICanvasContext : ILookupSource
	{
        double Zoom { get; }

        double HitTestRadius { get; }
	}
}
