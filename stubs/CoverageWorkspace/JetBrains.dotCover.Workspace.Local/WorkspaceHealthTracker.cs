// Stand-in for the health of a workspace that runs in this process: there is no connection that could fail.
using JetBrains.DataFlow;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class WorkspaceHealthTracker : IWorkspaceHealthTracker
  {
    public bool HasCommunicationIssues => false;

    public ISignal<string> CommunicationIssueOccurred { get; } = new Signal<string>("WorkspaceHealthTracker.CommunicationIssueOccurred");
  }
}
