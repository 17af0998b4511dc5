// Stand-in for the coverage tool's unit test host provider of continuous testing on this machine: as the local coverage
// host provider, for the runs that continuous testing starts.
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.dotCover.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.HostProvider;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider
{
  public class ContinuousTestingCoverageHostProvider : CoverageHostProvider
  {
    public ContinuousTestingCoverageHostProvider(ILocalWorkspaceFactory localWorkspaceFactory, IConfigurationFactory configurationFactory,
      IConfiguratorFacade configuratorFacade, IEvaluationTrackerFacade evaluationTrackerFacade, IProfilerLauncher profilerLauncher,
      ISettingsStore settingsStore, ICommandLineParametersProvider commandLineParametersProvider,
      ICoverageSnapshotManager coverageSnapshotManager, IThreading threading)
      : base(localWorkspaceFactory, configurationFactory, configuratorFacade, evaluationTrackerFacade, profilerLauncher, settingsStore,
        commandLineParametersProvider, coverageSnapshotManager, threading)
    {
    }
  }
}
