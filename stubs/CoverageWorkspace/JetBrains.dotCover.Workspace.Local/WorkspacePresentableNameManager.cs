// Stand-in for the name of a workspace that runs in this process: the name set last, else that of its snapshot's file.
using System.IO;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.WorkspaceCore;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class WorkspacePresentableNameManager : IWorkspacePresentableNameManager
  {
    private static readonly SignalId ourChangedSignalId = new SignalId("PresentableNameChanged");
    private readonly WorkspaceSignals mySignals;
    private readonly WorkspaceSnapshotManager mySnapshotManager;
    private string myExplicitName;

    public WorkspacePresentableNameManager(WorkspaceSignals signals, WorkspaceSnapshotManager snapshotManager)
    {
      mySignals = signals;
      mySnapshotManager = snapshotManager;
    }

    public string GetPresentableName() =>
      myExplicitName ?? (mySnapshotManager.Location == null ? "Coverage" : Path.GetFileNameWithoutExtension(mySnapshotManager.Location));

    public void SetExplicitPresentableName(string name)
    {
      myExplicitName = name;
      mySignals.Fire(ourChangedSignalId);
    }

    public SignalId GetPresentableNameChangedSignalId() => ourChangedSignalId;
  }
}
