using System.Collections.Generic;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support.Annotations;

namespace zaldaNia.Canvas.Model
{
  /// <summary>
  /// Creates the visual of an element.
  /// </summary>
  public interface IVisualCreator
  {
    /// <summary>
    /// Creates the visual for the given context.
    /// </summary>
    [CanBeNull]
    DrawingVisual CreateVisual(CanvasDrawingContext canvasContext);
  }

  /// <summary>
  /// Wraps an item together with its canvas objects.
  /// </summary>
  public interface IItemWrapper<T>
  {
    /// <summary>
    /// Gets the wrapped item.
    /// </summary>
    T Item { get; }

    /// <summary>
    /// Gets the canvas objects of the item.
    /// </summary>
    IList<CanvasObject> CanvasObjects { get; }
  }
}
