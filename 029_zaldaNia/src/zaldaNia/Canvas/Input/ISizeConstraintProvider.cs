using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Provides size constraints for items.
  /// </summary>
  /// <typeparam name="T">The type of the items.</typeparam>
  public interface ISizeConstraintProvider<T> {
    /// <summary>
    /// Gets the minimum size of the item.
    /// </summary>
    SizeD GetMinimumSize(T item);

    /// <summary>
    /// Gets the maximum size of the item.
    /// </summary>
    SizeD GetMaximumSize(T item);

    /// <summary>
    /// Gets the area that the item must at least enclose.
    /// </summary>
    RectD GetMinimumEnclosedArea(T item);
  }
}
