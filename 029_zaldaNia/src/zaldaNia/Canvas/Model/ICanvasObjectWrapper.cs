/*
 * Pairs one item with a list of canvas objects.
 */
using System.Collections.Generic;

namespace zaldaNia.Canvas.Model
{
  public interface ICanvasObjectWrapper<T>
  {
      T Item { get; }
      IList<ICanvasObject> CanvasObjects { get; }
  }
}
