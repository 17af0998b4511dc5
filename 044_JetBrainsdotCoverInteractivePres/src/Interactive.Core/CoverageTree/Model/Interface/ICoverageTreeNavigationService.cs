using System.Threading.Tasks;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface
{
  /// <summary>
  /// Shows the code of a coverage node in the IDE's editor; the host that has one gives it.
  /// </summary>
  public interface ICoverageTreeNavigationService
  {
    /// <summary>False when the code could not be shown.</summary>
    Task<bool> TryLocateCoverageNodeInCodeAsync(CoverageNodeId nodeId, PopupWindowContextSource windowContext);
  }
}
