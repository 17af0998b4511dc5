/*
 * Handles a WPF Key passed in for a workspace.
 */
using System.Windows.Input;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IWorkspaceKeyHandler
  {
    void Handle(Key key);
  }
}
