
/*
 * Declares two handler delegates, one for touch taps and one for canvas key input.
 */
namespace zaldaNia.Canvas.Input
{
  public delegate void TapEventHandler(object sender, Touch2DEventArgs te);
}

namespace zaldaNia.Canvas.Input
{
  public delegate void CanvasInputEventHandler(object sender, CanvasKeyEventArgs args);
}
