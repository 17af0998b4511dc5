/*
 * Defines export of a canvas to a stream under a page renderer configuration; Export is marked
 * security critical.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Support;
using Point = System.Windows.Point;

namespace zaldaNia.Canvas.IO
{
    public interface ICanvasSerializer
    {
	    PageRenderer Configuration { get; }

        [SecurityCritical]
        void Export(CanvasControl canvas, Stream stream);
    }
}
