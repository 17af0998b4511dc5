using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface
{
  /// <summary>
  /// The icon of a node of the coverage tree.
  /// </summary>
  public interface ICoverageNodeIconProvider
  {
    IconId GetIcon(CoverageNodeInfo nodeInfo);
  }
}
