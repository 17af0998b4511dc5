// Stand-in for the coverage tool's unit test host provider that runs tests under the profiler on this machine. The
// profiler that would run them is the coverage engine's, which is not here: the provider is offered, but a launch through
// it is refused.
using System;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.dotCover.Core.Infrastructure.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.DataAccess.SnapshotCore.Dal.Interface;
using JetBrains.dotCover.Ide.Core.EvaluationTracker.Model.Interface;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.HostProvider
{
  public class CoverageHostProvider
  {
    public CoverageHostProvider(ILocalWorkspaceFactory localWorkspaceFactory, IConfigurationFactory configurationFactory,
      IConfiguratorFacade configuratorFacade, IEvaluationTrackerFacade evaluationTrackerFacade, IProfilerLauncher profilerLauncher,
      ISettingsStore settingsStore, ICommandLineParametersProvider commandLineParametersProvider,
      ICoverageSnapshotManager coverageSnapshotManager, IThreading threading)
    {
    }

    /// <summary>The name the unit test framework knows the provider by: its type's.</summary>
    public string ID => GetType().Name;

    public virtual HostProviderAvailability GetAvailability() => HostProviderAvailability.Available;

    public virtual ITaskRunnerHostController CreateHostController(IUnitTestLaunch launch) =>
      throw new NotSupportedException("Tests are covered on this machine by the coverage engine's profiler, which is not here.");
  }
}
