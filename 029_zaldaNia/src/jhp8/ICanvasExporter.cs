/*
 * Writes the content of a canvas control into a given stream.
 */
using System.IO;
using System.Security;
using zaldaNia.Controls;

namespace jhp8
{
	public interface ICanvasExporter
	{
		[SecurityCritical]
		void Export([Lh03] CanvasControl canvas, [Lh03] Stream stream);
	}
}
