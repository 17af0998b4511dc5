using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// The view mode of a snapshot that shows its coverage tree.
  /// </summary>
  public static class CoverageTreeViewMode
  {
    public static readonly SnapshotViewMode Value = new SnapshotViewMode("CoverageTree");
  }
}
