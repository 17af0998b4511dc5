using JetBrains.Application.DataContext;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// Keys under which the coverage tree and the hot spots give actions the nodes the user works on, and the tree's focus.
  /// </summary>
  public static class CoverageTreeDataConstants
  {
    public static readonly DataConstant<CoverageNodeId[]> ActiveNodeIdsConstant = new DataConstant<CoverageNodeId[]>("ActiveNodeIds");

    public static readonly DataConstant<ICoverageTreeFocusManager> FocusManagerConstant = new DataConstant<ICoverageTreeFocusManager>("CoverageTreeFocusManager");
  }
}
