using System.Collections;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// A column of the coverage tree: the data of its cell in each node's row, and how its cells sort.
  /// </summary>
  public interface ICoverageTreeColumnPresenter
  {
    /// <summary>The key of the column's cells in a node's data.</summary>
    string Name { get; }

    string Caption { get; }

    /// <summary>The cell of the node, from its information and the details that the details providers give it.</summary>
    object CreateCellData(CoverageNodeInfo nodeInfo, IEnumerable details);

    IComparer AscendingComparer { get; }

    IComparer DescendingComparer { get; }
  }
}
