/*
 * Wraps calls to a remote coverage server: querying its version, launching a workspace host,
 * creating and filling file storages, setting up a launch controller, and covering or aborting
 * task runner runs. A signal carries a string whenever communication with the server runs into
 * trouble.
 */
using System.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.Filtering;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade
{
  public interface IRemoteCoverageServerFacade
  {
    SynchronizedLifetime SynchronizedLifetime { get; }

    string ServerAddress { get; }

    System.Version GetVersion();

    /// <summary>
    /// Both results come back as out strings: the base address for the workspace host services and
    /// the workspace id.
    /// </summary>
    void LaunchWorkspaceHost(SynchronizedLifetime synchronizedWorkspaceLifetime,
      out string workspaceHostServicesBaseAddress, out string workspaceId);

    void CreateFileStorage(string storageId, SynchronizedLifetime synchronizedStorageLifetime);

    /// <summary>
    /// Takes the file's modification time along with its name; the bool result reports whether the
    /// upload succeeded, and remoteFileName is the out value.
    /// </summary>
    bool TryUploadFileToStorage(string storageId, string fileName, System.DateTime fileModificationTime,
      string fileNameInStorage, out string remoteFileName);

    void CreateUnitTestLaunchController(string sessionId, string launchId, WorkspaceId workspaceId,
      CoverageFilterSet coverageFilters, AttributeFilterSet attributeFilters);

    /// <summary>
    /// CoverTaskRunner and BeforeLaunchFinished return Tasks that callers can await, while the
    /// other calls return only once the server work completes.
    /// </summary>
    Task CoverTaskRunner(string launchId, string runId, string runnerName);

    void AbortRun(string launchId, string runId);

    Task BeforeLaunchFinished(string launchId);

    ISignal<string> CommunicationIssueOccured { get; }
  }
}
