using System.IO;
using System.Security;

namespace zaldaNia.Canvas.IO
{
  /// <summary>
  /// An object capable of writing the contents of a canvas to a stream.
  /// </summary>
  public interface ICanvasWriter
  {
    /// <summary>
    /// Gets the configuration that this instance uses.
    /// </summary>
    CanvasIOConfiguration Configuration { get; }

    /// <summary>
    /// Writes the contents of the specified canvas to the stream.
    /// </summary>
    /// <param name="canvas">The source control.</param>
    /// <param name="stream">The target stream.</param>
    /// <seealso cref="Configuration"/>
    [SecurityCritical]
    void Write(CanvasControl canvas, Stream stream);
  }
}
