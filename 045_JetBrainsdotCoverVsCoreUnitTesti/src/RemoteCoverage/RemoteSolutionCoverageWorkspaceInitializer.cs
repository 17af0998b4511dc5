/*
 * Switches solution coverage to a remote workspace while remote coverage is enabled in settings. A
 * local property mirrors the provider's enabled flag and is refreshed on every access-settings
 * change; LocalWorkspaceAllowed is its negation. While the flag is true, each connection status
 * value gets its own lifetime. Connecting and Disconnected show notifications that last only while
 * that status holds. Connected obtains a server facade and binds the workspace controller to a
 * RemoteWorkspaceFactory built over it. When the flag turns false, the nested lifetimes end and
 * their notifications go with them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.SolutionCoverage;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  [SolutionComponent]
  internal class RemoteSolutionCoverageWorkspaceInitializer : SolutionCoverageWorkspaceInitializer
  {
    /// <summary>
    /// True exactly while remote coverage is disabled.
    /// </summary>
    protected override IProperty<bool> LocalWorkspaceAllowed { get; }

    public RemoteSolutionCoverageWorkspaceInitializer(
      Lifetime lifetime,
      ISolutionCoverageWorkspaceController solutionCoverageWorkspaceController,
      ILocalWorkspaceFactory localWorkspaceFactory,
      ISolutionCoverageNotificationsSink solutionCoverageNotificationsSink,
      ISolutionCoverageDataLocationProvider solutionCoverageDataLocationProvider,
      IRemoteCoverageSettingsProvider remoteCoverageSettingsProvider,
      IRemoteCoverageServerAccessManager remoteCoverageServerAccessManager,
      IRemoteCoverageServerConnectionStatusProvider remoteCoverageServerConnectionStatusProvider,
      ILightContainer shellContainer,
      IWorkspaceContainersFactory workspaceContainersFactory,
      IWorkspacesRegistry workspacesRegistry,
      IEnumerable<IServiceDescriptor> serviceDescriptors,
      IRemoteWorkspaceLifetimeDefinitionProvider remoteWorkspaceLifetimeDefinitionProvider,
      IThreading threading,
      ILogger logger)
      : base(lifetime, solutionCoverageWorkspaceController, localWorkspaceFactory, solutionCoverageNotificationsSink, solutionCoverageDataLocationProvider, threading, logger)
    {
      var remoteCoverageEnabled = new Property<bool>(lifetime, nameof(RemoteSolutionCoverageWorkspaceInitializer) + ".RemoteCoverageEnabled", remoteCoverageSettingsProvider.RemoteCoverageEnabled);
      // The provider exposes only a changed event and a current value, so the value is reread on
      // each event.
      remoteCoverageSettingsProvider.RemoteServerAccessSettingsChanged.Advise(lifetime, () => remoteCoverageEnabled.Value = remoteCoverageSettingsProvider.RemoteCoverageEnabled);

      LocalWorkspaceAllowed = PropertyBinding.CreateNot(remoteCoverageEnabled, lifetime, null);

      // remoteCoverageLifetime lasts while the flag is true and ends as soon as it becomes false.
      remoteCoverageEnabled.WhenTrue(lifetime, remoteCoverageLifetime =>
      {
        // Each status value gets a lifetime that ends at the next status change, so a notification
        // tied to it disappears when the status moves on.
        remoteCoverageServerConnectionStatusProvider.ConnectionStatus.ForEachValue(remoteCoverageLifetime, (statusLifetime, status) =>
        {
          switch (status)
          {
            case RemoteCoverageServerConnectionStatus.Connecting:
              solutionCoverageNotificationsSink.AddOperationNotification("Connecting to Remote Coverage Server", statusLifetime);
              break;
            case RemoteCoverageServerConnectionStatus.Disconnected:
              solutionCoverageNotificationsSink.AddErrorNotification("Failed to connect to Remote Coverage Server", statusLifetime);
              break;
            // A status not named in this switch does nothing.
            case RemoteCoverageServerConnectionStatus.Connected:

              // The facade is bound to statusLifetime, so it is only used while the connection
              // stays in the Connected state.
              if (!remoteCoverageServerAccessManager.TryGetServerFacade(statusLifetime, out var serverFacade))
              {
                solutionCoverageNotificationsSink.AddErrorNotification("Remote Coverage Server is unavailable", statusLifetime);
                break;
              }

              var workspaceFactory = new RemoteWorkspaceFactory(
                shellContainer,
                workspaceContainersFactory,
                workspacesRegistry,
                serviceDescriptors,
                serverFacade,
                remoteWorkspaceLifetimeDefinitionProvider,
                threading);

              // The bind runs asynchronously and is not awaited here, so errors show up only
              // through the continuation below.
              var createWorkspaceTask = solutionCoverageWorkspaceController.BindToWorkspaceAsync(workspaceFactory);

              // OnlyOnFaulted ensures t.Exception is non-null when logged.
              createWorkspaceTask.ContinueWith(t => logger.LogAggregatedException(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
              break;
          }
        });
      });
    }
  }
}
