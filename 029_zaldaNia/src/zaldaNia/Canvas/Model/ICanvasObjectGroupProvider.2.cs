namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Provides the <see cref="CanvasObjectGroup"/> for an item.
  /// </summary>
  public interface ICanvasObjectGroupProvider<T>
  {
    /// <summary>
    /// Returns the CanvasObjectGroup for the given <paramref name="forItem"/>.
    /// </summary>
    CanvasObjectGroup GetCanvasObjectGroup(CanvasControl canvas, T forItem);
  }
}
