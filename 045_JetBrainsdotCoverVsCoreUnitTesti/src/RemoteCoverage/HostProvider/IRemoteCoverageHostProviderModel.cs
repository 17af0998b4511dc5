/*
 * Reports whether this host provider is available, and builds a task runner host controller for a
 * unit test launch and a host id.
 */
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.HostProvider
{
  internal interface IRemoteCoverageHostProviderModel
  {
    HostProviderAvailability GetAvailability();

    ITaskRunnerHostController CreateHostController(IUnitTestLaunch launch, string hostId);
  }
}
