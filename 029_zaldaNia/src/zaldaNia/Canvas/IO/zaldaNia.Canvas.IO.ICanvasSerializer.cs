/*
 * Declares a serializer that writes a canvas to a stream under its configuration.
 */
namespace zaldaNia.Canvas.IO {
  public interface ICanvasSerializer {
    ICanvasConfiguration Configuration { get; }
    [System.Security.SecurityCritical]
    void Save(CanvasControl canvas, System.IO.Stream stream);
  }
}
