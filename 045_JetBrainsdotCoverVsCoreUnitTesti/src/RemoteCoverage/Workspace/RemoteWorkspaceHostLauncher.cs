/*
 * Obtains a workspace host from the remote coverage server facade and reports how long that took.
 * LaunchWorkspaceHost asks the facade for the host's services base address and host id, and wraps
 * the id in a WorkspaceId. It reports the elapsed milliseconds as initializationPeriod and logs
 * before the wait and after it.
 */
using System;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.External;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.dotCover.Workspace;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace
{
  internal class RemoteWorkspaceHostLauncher : IWorkspaceHostLauncher
  {
    [NotNull] private readonly IRemoteCoverageServerFacade myRemoteCoverageServerFacade;
    [NotNull] private readonly ILogger myLogger;

    public RemoteWorkspaceHostLauncher([NotNull] IRemoteCoverageServerFacade remoteCoverageServerFacade)
    {
      myRemoteCoverageServerFacade = remoteCoverageServerFacade;
      myLogger = Logger.GetLogger(GetType());
    }

    public void LaunchWorkspaceHost([NotNull] Lifetime          lifetime,
                                    bool                        debugModeEnabled,
                                    int                         initializationTimeout,
                                    out int                     initializationPeriod,
                                    out string                  workspaceHostServicesBaseAddress,
                                    out WorkspaceId workspaceId)
    {
      var now = DateTime.Now;
      myLogger.Info("Waiting for a remote workspace host");

      string workspaceHostId;
      // The caller's lifetime is wrapped with TerminationThreadAffinity.AnyThread, so its
      // termination is not bound to a particular thread. This call fills both the address and the
      // raw host id.
      myRemoteCoverageServerFacade.LaunchWorkspaceHost(new SynchronizedLifetime(lifetime, SynchronizedLifetime.TerminationThreadAffinity.AnyThread), out workspaceHostServicesBaseAddress, out workspaceHostId);
      workspaceId = new WorkspaceId(workspaceHostId);

      // Convert.ToInt32 rounds the double to the nearest integer, with ties going to the even
      // value. For example, a 1234.6 ms wait gives 1235, and 2.5 ms gives 2.
      initializationPeriod = Convert.ToInt32(DateTime.Now.Subtract(now).TotalMilliseconds);
      myLogger.Info(
        "Remote workspace host '{0}' obtained in {1} ms", workspaceHostId, initializationPeriod);
    }
  }
}
