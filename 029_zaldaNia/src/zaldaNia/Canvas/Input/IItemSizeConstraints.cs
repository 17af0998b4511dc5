using zaldaNia.Canvas.Geometry.Structs;

namespace zaldaNia.Canvas.Input
{
  ///<summary>
  /// Provides size constraints to resize an item.
  ///</summary>
  public interface IItemSizeConstraints<T>
  {
    ///<summary>
    /// Returns the minimum size an item must have.
    ///</summary>
    ///<param name="item">The item to query for the minimum size.</param>
    ///<returns>A SizeD that is the minimum size an item must have.</returns>
    SizeD GetMinimumSize( T item );

    ///<summary>
    /// Returns the maximum size an item can have. 
    ///</summary>
    ///<param name="item">The item to query for the maximum size.</param>
    ///<returns>A SizeD that is the maximum size an item can have.</returns>
    SizeD GetMaximumSize( T item );

    /// <summary>
    /// Gets the minimum enclosed area of an item.
    /// </summary>
    /// <param name="item">The item whose enclosed area is determined.</param>
    /// <returns>The minimum area that the item must enclose.</returns>
    RectD GetMinimumEnclosedArea(T item);
  }
}
