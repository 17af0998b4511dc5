/*
 * Opens coverage snapshots in three ways: with no arguments, by file name with an optional
 * temporary flag and configuration, or into a given workspace with a progress indicator.
 * ShowWorkspaceToolWindow takes a lifetime definition for the workspace alongside it.
 */
using JetBrains.Application.Progress;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface
{
  public interface IOpenSnapshotRoutine
  {
    void OpenSnapshot();
    void OpenSnapshot(string fileName, bool isTemporarySnapshot = false, ICoverageConfiguration configuration = null);

    void OpenSnapshotInWorkspace(
      string fileName,
      bool isTemporarySnapshot,
      ICoverageConfiguration configuration,
      IWorkspace workspace,
      IProgressIndicator progress);

    void ShowWorkspaceToolWindow(IWorkspace workspace, LifetimeDefinition workspaceLifetimeDefinition);
  }
}
