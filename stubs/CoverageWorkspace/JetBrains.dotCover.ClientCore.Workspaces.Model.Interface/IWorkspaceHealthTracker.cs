// Stand-in for the coverage workspace client's tracker of the connection to the workspace's process.
using JetBrains.DataFlow;

namespace JetBrains.dotCover.ClientCore.Workspaces.Model.Interface
{
  public interface IWorkspaceHealthTracker
  {
    bool HasCommunicationIssues { get; }

    /// <summary>Fired with the message of each failure to talk to the workspace.</summary>
    ISignal<string> CommunicationIssueOccurred { get; }
  }
}
