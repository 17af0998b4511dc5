using System.Windows.Input;

using zaldaNia.Canvas.Geometry;

using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Input {
  /// <summary>
  /// Defines a handle that can be dragged by the user to modify an item in some way.
  /// </summary>
  public interface IHandle : IDraggable {
    /// <summary>
    /// Determines the type of the handle. Using this type, it is possible to define the behavior of the handle
    /// without having to derive from the Handle class.
    /// </summary>
    HandleTypes Type { get; }

    /// <summary>
    /// Specifies the cursor to show when the mouse is over the Handle.
    /// </summary>
    [NotNull]
    Cursor Cursor { get; }
  }
}
