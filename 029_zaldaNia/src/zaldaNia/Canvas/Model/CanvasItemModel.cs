namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Installs the selection indicator of an item into the canvas; an item offers it through its
  /// lookup.
  /// </summary>
  public interface CanvasItemModel : ICanvasObjectInstaller<object>
  {
  }
}
