/*
 * Registers and unregisters unit test runs together with their host controllers, and preprocesses
 * task runner packet data identified by a run id string.
 */
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  internal interface IRemoteTaskRunnerPacketsPreprocessor
  {
    void RegisterRun(IUnitTestRun run, ITaskRunnerHostController controller);

    void UnregisterRun(IUnitTestRun run);

    void PreprocessPacket(string runId, PacketData packetData);
  }
}
