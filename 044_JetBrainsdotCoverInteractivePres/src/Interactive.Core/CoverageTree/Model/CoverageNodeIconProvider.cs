/*
 * Gives each coverage node an icon chosen only by its kind, so all nodes of one kind share the
 * same icon.
 */
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.UI.Icons;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model
{
  /// <summary>
  /// The icon of each kind of coverage node.
  /// </summary>
  [SnapshotPresentationComponent]
  public class CoverageNodeIconProvider : ICoverageNodeIconProvider
  {
    public IconId GetIcon(CoverageNodeInfo nodeInfo)
    {
      // The icon id is the kind's enum name; nothing else about the node is used.
      return new IconId(nodeInfo.Kind.ToString());
    }
  }
}
