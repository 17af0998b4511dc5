// Stand-in for the coverage workspace's name of a workspace as it is shown (and suggested as a file name).
using JetBrains.dotCover.Workspace.Contract.Infrastructure;

namespace JetBrains.dotCover.Workspace.Contract.WorkspaceCore
{
  public interface IWorkspacePresentableNameManager
  {
    string GetPresentableName();

    /// <summary>The name that the workspace is shown by from now on.</summary>
    void SetExplicitPresentableName(string name);

    /// <summary>The signal fired when the name changes.</summary>
    SignalId GetPresentableNameChangedSignalId();
  }
}
