/*
 * Routes unit-test hosting between a remote coverage path and the inherited local coverage
 * behaviour, depending on a settings flag. When the flag is set, both the availability check and
 * host-controller creation go to the model object, which receives this provider's ID as the host
 * id. Otherwise the base class handles both. The flag is read afresh on every call, so changing it
 * affects later calls without recreating the provider.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.dotCover.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.HostProvider;
using JetBrains.dotCover.RemoteCoverageServer.Api;
using JetBrains.dotCover.UnitTesting.ClientController;
using JetBrains.dotCover.Workspace.ContainersFactory;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.Interop.WinApi;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;
using JetBrains.Util.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.HostProvider
{
  [UnitTestHostProvider]
  [UnitTestHostProviderDescriptor]
  internal class RemoteCoverageHostProvider : CoverageHostProvider
  {
    private readonly IRemoteCoverageSettingsProvider myRemoteCoverageSettingsProvider;
    private readonly IRemoteCoverageHostProviderModel myRemoteCoverageHostProviderModel;

    public RemoteCoverageHostProvider(
      [NotNull] IRemoteCoverageSettingsProvider remoteCoverageSettingsProvider,
      [NotNull] IRemoteCoverageHostProviderModel remoteCoverageHostProviderModel,
      [NotNull] ILocalWorkspaceFactory localWorkspaceFactory,
      [NotNull] IConfigurationFactory configurationFactory,
      [NotNull] IConfiguratorFacade configuratorFacade,
      [NotNull] IEvaluationTrackerFacade evaluationTrackerFacade,
      [NotNull] IProfilerLauncher profilerLauncher,
      [NotNull] ISettingsStore settingsStore,
      [NotNull] ICommandLineParametersProvider commandLineParametersProvider,
      [NotNull] ICoverageSnapshotManager coverageSnapshotManager,
      [NotNull] IThreading threading)
      : base(
        localWorkspaceFactory,
        configurationFactory,
        configuratorFacade,
        evaluationTrackerFacade,
        profilerLauncher,
        settingsStore,
        commandLineParametersProvider,
        coverageSnapshotManager,
        threading)
    {
      // Both remote-specific dependencies are rejected at construction, so the overrides below can
      // dereference them without checks; the other dependencies go straight to the base
      // constructor.
      myRemoteCoverageSettingsProvider = remoteCoverageSettingsProvider ??
                                         throw new ArgumentNullException(nameof(remoteCoverageSettingsProvider));

      myRemoteCoverageHostProviderModel = remoteCoverageHostProviderModel ??
                                          throw new ArgumentNullException(nameof(remoteCoverageHostProviderModel));
    }

    public override HostProviderAvailability GetAvailability()
    {
      // With remote coverage enabled, availability comes only from the model and is not combined
      // with the base result, so local availability is ignored.
      if (myRemoteCoverageSettingsProvider.RemoteCoverageEnabled)
      {
        return myRemoteCoverageHostProviderModel.GetAvailability();        
      }
      return base.GetAvailability();
    }

    public override ITaskRunnerHostController CreateHostController(IUnitTestLaunch launch)
    {
      // The flag is read again here rather than reused from GetAvailability, so a change between
      // the two calls can route creation differently from what availability reported.
      if (myRemoteCoverageSettingsProvider.RemoteCoverageEnabled)
      {
        // ID is passed along so the remotely built controller carries this provider's host id.
        return myRemoteCoverageHostProviderModel.CreateHostController(launch, ID);
      }

      return base.CreateHostController(launch);
    }
  }
}
