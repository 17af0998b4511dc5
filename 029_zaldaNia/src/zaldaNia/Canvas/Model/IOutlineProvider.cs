using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model {

  /// <summary>
  /// Provides the outline of an item.
  /// </summary>
  public interface IOutlineProvider {
    /// <summary>
    /// Returns the item's outline as a path, or null when there is none.
    /// </summary>
    [CanBeNull]
    GeneralPath GetOutline(ICanvasContext canvasContext);
  }
}
