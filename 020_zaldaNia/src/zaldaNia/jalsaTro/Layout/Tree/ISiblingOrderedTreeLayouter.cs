using System.Collections;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Tree
{
  /// <summary>
  /// Tree node layouter that provides a comparer for sorting children.
  /// </summary>
  public interface ISiblingOrderedTreeLayouter : ITreeNodeLayouter
  {
    /// <summary>
    /// Gets the comparer for the children.
    /// </summary>
    /// <returns> a comparer for the children.</returns>
    IComparer GetChildComparer();
  }
}
