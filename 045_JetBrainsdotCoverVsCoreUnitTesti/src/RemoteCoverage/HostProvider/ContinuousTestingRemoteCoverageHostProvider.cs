/*
 * A unit-test host provider that chooses between remote and local coverage each time it is asked.
 * When the remote coverage setting is on, both the availability check and host controller creation
 * go to the remote coverage host provider model. Otherwise they fall back to the inherited
 * continuous-testing coverage behaviour. The setting is read on every call rather than cached, so
 * switching it affects the next query without recreating the provider. All constructor
 * dependencies except the two remote ones are passed to the base class unchanged.
 */
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.HostProvider
{
  [UnitTestHostProvider]
  internal class ContinuousTestingRemoteCoverageHostProvider : ContinuousTestingCoverageHostProvider
  {
    /// <summary>
    /// Supplies the RemoteCoverageEnabled flag that decides, per call, which path both overrides
    /// take.
    /// </summary>
    [NotNull]
    private readonly IRemoteCoverageSettingsProvider myRemoteCoverageSettingsProvider;
    /// <summary>
    /// Does the remote work when the flag is on: it reports availability and builds host
    /// controllers.
    /// </summary>
    [NotNull]
    private readonly IRemoteCoverageHostProviderModel myRemoteCoverageHostProviderModel;

    public ContinuousTestingRemoteCoverageHostProvider(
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
      [NotNull] IThreading threading) :
      base(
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
      myRemoteCoverageSettingsProvider = remoteCoverageSettingsProvider;
      myRemoteCoverageHostProviderModel = remoteCoverageHostProviderModel;
    }

    public override HostProviderAvailability GetAvailability()
    {
      if (myRemoteCoverageSettingsProvider.RemoteCoverageEnabled)
      {
        // The remote model's answer replaces the base answer entirely; the base check is not
        // consulted at all.
        return myRemoteCoverageHostProviderModel.GetAvailability();
      }
      return base.GetAvailability();
    }

    public override ITaskRunnerHostController CreateHostController(IUnitTestLaunch launch)
    {
      if (myRemoteCoverageSettingsProvider.RemoteCoverageEnabled)
      {
        // The inherited ID is passed along so the remote model can create a controller on behalf
        // of this provider.
        return myRemoteCoverageHostProviderModel.CreateHostController(launch, ID);
      }
      return base.CreateHostController(launch);
    }
  }
}
