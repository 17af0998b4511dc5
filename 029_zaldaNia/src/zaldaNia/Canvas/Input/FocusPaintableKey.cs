using zaldaNia.Canvas.Model;

namespace zaldaNia.Canvas.Input
{
  /// <summary>
  /// Installs the focus indicator of an item into the canvas; an item offers it through its lookup.
  /// </summary>
  public interface FocusPaintableKey : ICanvasObjectInstaller<object>
  {
  }
}
