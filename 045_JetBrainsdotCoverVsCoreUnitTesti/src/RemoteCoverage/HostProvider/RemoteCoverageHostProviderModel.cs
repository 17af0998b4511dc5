/*
 * Reports whether remote coverage can be used and builds a remote-coverage task runner host
 * controller for each unit-test launch. Availability depends only on the server access manager,
 * read on every call. Dependencies injected in the constructor are held for the lifetime of this
 * component and shared by every controller it creates. Solution-scoped services and settings are
 * resolved from the launch's solution each time a controller is built. A controller therefore
 * combines shared state, such as the workspaces registry and packet preprocessor, with state
 * belonging to the solution being tested.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Ide.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.RemoteCoverageServer.Api;
using JetBrains.dotCover.Shared.LightContainer;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.Workspace;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Threading;
using JetBrains.Util.Logging;
using JetBrains.Util.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.HostProvider
{
  [ShellComponent]
  internal class RemoteCoverageHostProviderModel : IRemoteCoverageHostProviderModel
  {
    private readonly IRemoteCoverageServerAccessManager myRemoteCoverageServerAccessManager;
    private readonly IRemoteTaskRunnerPacketsPreprocessor myRemoteTaskRunnerPacketsPreprocessor;
    private readonly ISettingsStore mySettingsStore;
    private readonly ILightContainer myShellContainer;
    private readonly IWorkspaceContainersFactory myWorkspaceContainersFactory;
    private readonly IWorkspacesRegistry myWorkspacesRegistry;
    /// <summary>
    /// Held as given and passed to every controller; this class never enumerates it.
    /// </summary>
    private readonly IEnumerable<IServiceDescriptor> myServiceDescriptors;
    private readonly IRemoteWorkspaceLifetimeDefinitionProvider myRemoteWorkspaceLifetimeDefinitionProvider;
    private readonly IEvaluationTrackerFacade myEvaluationTrackerFacade;
    private readonly IThreading myThreading;

    public RemoteCoverageHostProviderModel(
      IRemoteCoverageServerAccessManager remoteCoverageServerAccessManager,
      IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor,
      ISettingsStore settingsStore,
      ILightContainer shellContainer,
      IWorkspaceContainersFactory workspaceContainersFactory,
      IWorkspacesRegistry workspacesRegistry,
      IEnumerable<IServiceDescriptor> serviceDescriptors,
      IRemoteWorkspaceLifetimeDefinitionProvider remoteWorkspaceLifetimeDefinitionProvider,
      IEvaluationTrackerFacade evaluationTrackerFacade,
      IThreading threading)
    {
      myRemoteCoverageServerAccessManager = remoteCoverageServerAccessManager;
      myRemoteTaskRunnerPacketsPreprocessor = remoteTaskRunnerPacketsPreprocessor;
      mySettingsStore = settingsStore;
      myShellContainer = shellContainer;
      myWorkspaceContainersFactory = workspaceContainersFactory;
      myWorkspacesRegistry = workspacesRegistry;
      myServiceDescriptors = serviceDescriptors;
      myRemoteWorkspaceLifetimeDefinitionProvider = remoteWorkspaceLifetimeDefinitionProvider;
      myEvaluationTrackerFacade = evaluationTrackerFacade;
      myThreading = threading;
    }

    public HostProviderAvailability GetAvailability()
    {      
      // Read on each call, so availability follows the access manager's current report instead of
      // a value cached at construction.
      if (!myRemoteCoverageServerAccessManager.IsServerAvailable)
      {
        return HostProviderAvailability.Unavailable;
      }

      return HostProviderAvailability.Available;
    }


    /// <summary>
    /// hostId is not inspected here; it is forwarded unchanged to the new controller.
    /// </summary>
    public ITaskRunnerHostController CreateHostController(
      IUnitTestLaunch launch,
      string hostId)
    {
      // Everything resolved from this solution belongs to the launch, so launches in different
      // solutions get controllers wired to their own components.
      var solution = launch.Solution;

      var solutionCoverageWorkspaceController = solution.GetComponent<ISolutionCoverageWorkspaceController>();
      var solutionUnitTestSessionNotificationSinksRegistry = solution.GetComponent<IUnitTestSessionNotificationSinksRegistry>();
      var remoteCoverageServerDeploymentManager = solution.GetComponent<IRemoteCoverageServerDeploymentManager>();
      var remoteFileStoragesManager = solution.GetComponent<IRemoteFileStoragesManager>();
      // Settings are bound against the solution's data context, so solution-level values apply
      // instead of only global ones; the binding is made per call and handed to the controller.
      var currentSolutionSettings = mySettingsStore.BindToContextTransient(ContextRange.Smart(solution.ToDataContext()));
      var solutionFiltersProvider = solution.GetComponent<ISolutionFiltersProvider>();

      // A new controller is built on every call, each with its own logger obtained under a fixed
      // name, while the shell-level dependencies are the same instances for all controllers.
      return new RemoteCoverageTaskRunnerHostController(
        Logger.GetLogger("RemoteCoverageHostController"),
        launch,
        hostId,
        solutionCoverageWorkspaceController,
        solutionUnitTestSessionNotificationSinksRegistry,
        myRemoteCoverageServerAccessManager,
        remoteCoverageServerDeploymentManager,
        myRemoteTaskRunnerPacketsPreprocessor,
        remoteFileStoragesManager,
        myShellContainer,
        myWorkspaceContainersFactory,
        myWorkspacesRegistry,
        myServiceDescriptors,
        myRemoteWorkspaceLifetimeDefinitionProvider,
        solutionFiltersProvider,
        currentSolutionSettings,
        myEvaluationTrackerFacade,
        myThreading);
    }
  }
}
