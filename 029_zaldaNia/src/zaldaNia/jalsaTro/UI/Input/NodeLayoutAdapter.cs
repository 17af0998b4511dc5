using System.Collections;
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// A node's layout as a sequence of one item, to be enumerated together with other rectangles.
  /// </summary>
  public sealed class NodeLayoutAdapter<T> : IEnumerable<T>
  {
    private readonly T layout;

    public NodeLayoutAdapter(T layout)
    {
      this.layout = layout;
    }

    public IEnumerator<T> GetEnumerator()
    {
      yield return layout;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
