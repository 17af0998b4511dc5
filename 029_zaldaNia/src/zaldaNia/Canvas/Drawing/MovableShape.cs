namespace zaldaNia.Canvas.Drawing
{
  /// <summary>
  /// A shape that offers items to be moved together; the selection manager offers its selected, movable items as
  /// one (<c>SelectionManager.SelectedItemsMovable</c>). No member of it is called.
  /// </summary>
  public abstract class MovableShape
  {
  }
}
