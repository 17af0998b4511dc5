using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input {

  /// <summary>
  /// Provides size constraints for an item.
  /// </summary>
  public interface IBoundsConstraints<T> {
    /// <summary>
    /// Returns the smallest size the item may be resized to.
    /// </summary>
    SizeD GetMinimumSize(T item);
    SizeD GetMaximumSize(T item);
    /// <summary>
    /// Returns the area the item's bounds must keep enclosing while resizing.
    /// </summary>
    RectD GetMinimumEnclosedArea(T item);
  }
}
