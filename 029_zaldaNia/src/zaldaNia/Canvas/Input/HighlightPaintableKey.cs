using zaldaNia.Canvas.Model;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Installs the highlight indicator of an item into the canvas; an item offers it through its lookup.
  /// </summary>
  public interface HighlightPaintableKey : ICanvasObjectInstaller<object>
  {
  }
}
