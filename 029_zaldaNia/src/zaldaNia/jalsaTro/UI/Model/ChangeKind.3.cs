using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.Canvas.Geometry;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace zaldaNia.jalsaTro.UI.Model {
  /// <summary>
  /// This enum is used to determine the particular change event that has occured
  /// in a <see cref="IGraph"/>
  /// </summary>
  public enum ChangeKind {
    /// <summary>
    /// Flag indicating an added item.
    /// </summary>
    Added,

    /// <summary>
    /// Flag indicating that an item has been moved from one position to another, but stays in the same parent.
    /// </summary>
    Moved,

    /// <summary>
    /// Flag indicating that an item has been removed.
    /// </summary>
    Removed,

    /// <summary>
    /// Flag indicating that the shared state of the item has been changed.
    /// </summary>
    Changed
  }
}
