// Stand-in for the unit test framework's state of a launch of tests: its status and the status of its stage, each
// followed as it changes (running, and waiting for the build's results, by default).
using System.Runtime.CompilerServices;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework.Session;

namespace JetBrains.MelbeTra.UnitTestFramework.Launch
{
  public static class UnitTestLaunchStatusEx
  {
    private sealed class State
    {
      public readonly IProperty<UnitTestLaunchStatus> Status =
        new Property<UnitTestLaunchStatus>("UnitTestLaunch.Status", UnitTestLaunchStatus.Running);

      public readonly IProperty<UnitTestLaunchStageStatus> StageStatus =
        new Property<UnitTestLaunchStageStatus>("UnitTestLaunch.StageStatus", default(UnitTestLaunchStageStatus));
    }

    private static readonly ConditionalWeakTable<IUnitTestLaunch, State> ourStates = new ConditionalWeakTable<IUnitTestLaunch, State>();

    extension(IUnitTestLaunch launch)
    {
      public IProperty<UnitTestLaunchStatus> Status => ourStates.GetOrCreateValue(launch).Status;

      public IProperty<UnitTestLaunchStageStatus> StageStatus => ourStates.GetOrCreateValue(launch).StageStatus;
    }
  }
}
