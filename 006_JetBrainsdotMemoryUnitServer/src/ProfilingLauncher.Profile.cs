using JetBrains.DataFlow;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Profiling;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Server.Assembler;
using JetBrains.Lifetimes;
using JetBrains.Profiler.Profile;
using JetBrains.Annotations;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server {

  internal partial class ProfilingLauncher {

    /// <summary>
    /// Each process that a core connects to gets a profiling session with its own raw snapshot signal; the end of
    /// profiling closes the application with the target's exit code when it is returned, else with Success.
    /// </summary>
    private void OnProfilerStart([NotNull] IProfile profile, bool returnTargetExitCode) {
      profile.CoreConnected.Advise(myLifetime, args => {
        var signal = new Signal<RawSnapshotInfo>(myLifetime, "RawSnapshot.Done");
        var descriptor = new ProfilingSessionDescriptor(ProfilingSessionId.NewId(), args.ProcessId, args.Executable);
        lock (myProfilingSessionsListAccess) {
          myCoreToProfilingSessionMap.Add(args.CoreIdentity, new RawSnapshotInfoSignalTuple(signal, new ProcessInfo(args.ProcessId, args.Executable)));
          myProfilingSessionsList.Add(new ProfilingSessionCoreModel(descriptor, signal));
        }
        myLogger.Info("Core connected to the process {0} ({1})", args.ProcessId, args.Executable);
      });
      profile.SnapshotDone.Advise(myLifetime, OnSnapshotDone);
      profile.Finished.Advise(Lifetime.Eternal, exitCode => {
        myLogger.Info("Profiling finished, exit code {0}", exitCode);
        myProfilingIsFinished.Set();
        myCloseApplication(returnTargetExitCode ? exitCode : DotMemoryUnitServiceConstants.ExitCode.Success);
      });
    }
  }
}
