/*
 * Starts a target executable under the memory profiler and turns each finished raw snapshot into a
 * RawSnapshotInfo event for its profiling session. LaunchProcess maps the optional core options
 * and the launch flags into a ProfileConfiguration. It then hands that to
 * LauncherController.RunProfiler under a sub-lifetime, with OnProfilerStart as the start callback.
 * OnSnapshotDone resolves the snapshot's core identity through myCoreToProfilingSessionMap to
 * reach that session's signal and process info, and fires the signal. Map lookups and signal
 * firing happen under myProfilingSessionsListAccess.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Common.Util;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.DataFlow;
using JetBrains.dotMemory.Dal.Interface;
using JetBrains.dotMemory.Dal.Profiling;
using JetBrains.dotMemoryUnit;
using JetBrains.dotMemoryUnit.Server.Assembler;
using JetBrains.Lifetimes;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.Host;
using JetBrains.Profiler.Identities;
using JetBrains.Profiler.Launcher;
using JetBrains.Profiler.Profile;
using JetBrains.Profiler.Profile.Bridge;
using JetBrains.Profiler.Windows;
using JetBrains.Profiler.Windows.Argument;
using JetBrains.Profiler.Windows.HostParameters;
using JetBrains.Profiler.Windows.Info;
using JetBrains.Profiler.Windows.Options;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server {

  [UsedImplicitly]
  internal partial class ProfilingLauncher {
    
    private const int WaitTimeout = 60000;

    private readonly Action<int> myCloseApplication;
    /// <summary>
    /// Keyed by the profiler core that produced a snapshot. OnSnapshotDone reads this map with the
    /// indexer, so a snapshot from a core with no entry throws KeyNotFoundException, which is
    /// logged and rethrown.
    /// </summary>
    private readonly Dictionary<CoreIdentity, RawSnapshotInfoSignalTuple> myCoreToProfilingSessionMap = new Dictionary<CoreIdentity, RawSnapshotInfoSignalTuple>();
    private readonly ILogger myLogger = Logger.GetLogger(typeof(ProfilingLauncher));
    private readonly Lifetime myLifetime;
    private readonly IHostManager myProfiler;
    private readonly ManualResetEvent myProfilingIsFinished = new ManualResetEvent(false);
    private readonly ListEvents<ProfilingSessionCoreModel> myProfilingSessionsList;
    /// <summary>
    /// The lock taken in OnSnapshotDone, so the map lookup and the signal firing for one snapshot
    /// happen as one step.
    /// </summary>
    private readonly object myProfilingSessionsListAccess = new object();
    private readonly Lifetime myTechnicalProfilingLifetime;

    public ProfilingLauncher([NotNull] ListEvents<ProfilingSessionCoreModel> profilingSessionsList, [NotNull]Action<int> closeApplication, [NotNull] IHostManager profiler, [NotNull] Lifetime lifetime) {
      if (profilingSessionsList == null) throw new ArgumentNullException("profilingSessionsList");
      if (closeApplication == null) throw new ArgumentNullException("closeApplication");
      if (profiler == null) throw new ArgumentNullException("profiler");

      myProfilingSessionsList = profilingSessionsList;
      myCloseApplication = closeApplication;
      myProfiler = profiler;
      // Both lifetimes are children of the caller's lifetime and end when it ends. Only the
      // technical one is handed to RunProfiler in the code here.
      myTechnicalProfilingLifetime = lifetime.CreateSubLifetime(typeof (ProfilingLauncher).Name + ".myTechnicalProfilingLifetime");
      myLifetime = lifetime.CreateSubLifetime(typeof (ProfilingLauncher).Name);
    }

    /// <summary>
    /// Only executablePath is required. A null coreOptions leaves the core options at their
    /// defaults except for programmatic control, and arguments and workingDirectory go into the
    /// standalone argument unchanged.
    /// </summary>
    public void LaunchProcess([NotNull]string executablePath, [CanBeNull] string arguments, [CanBeNull] string workingDirectory, bool returnTargetExitCode, bool createNoWindow, bool noInstrumentation, [CanBeNull] IProfilerCoreOptions coreOptions) {
      if(executablePath == null) throw new ArgumentNullException("executablePath");

      myLogger.Info("Start profiling '{0}' {1}", executablePath, arguments);
      CoreOptions co = new CoreOptions {ControlKind = ControlKind.Programmatic};
      if (coreOptions != null) {
        // Each core setting arrives as a value converted with ToEnum. LogMask is the one converted
        // with ToEnumNullable, so it may come out as null.
        co.CoreConfiguration = coreOptions.Configuration.ToEnum<CoreConfiguration>(false);
        co.CoreDebug = coreOptions.Debug.ToEnum<CoreDebug>(false);
        co.CoreLogMask = coreOptions.LogMask.ToEnumNullable<CoreLogMask>();
        co.CoreRegistration = coreOptions.Registration.ToEnum<CoreRegistration>(false);
        co.RegistryFreeInstructionSet = coreOptions.RegistrationInstructionSet.ToEnum<InstructionSet>(false);
      }

      // Allocation and finalizer collection are switched off. The DMU instrumenter is on unless
      // noInstrumentation is set, and child processes of the target are profiled too.
      ProfileConfiguration configuration = new ProfileConfiguration {
        HostParameters = new LocalHostParameters(),
        HostOptions = new HostOptions {ReprofileDisableReason = ReprofileDisableReason.ProfilingInProcess},
        CoreOptions = co,
        Info = new MemoryInfo {
          CollectAllocations =  Collect.Disabled,
          CollectFinalizers = false,
          DmuInstrumenter = !noInstrumentation,
        },
        Argument = new StandaloneArgument {
          FileName = executablePath, 
          Arguments = arguments,
          WorkingDirectory = workingDirectory, 
          CreateNoWindow = createNoWindow,
          ProfileChildProcesses = true
        }
      };
      // returnTargetExitCode is captured in the start callback and passed on to OnProfilerStart
      // when the profile starts.
      LauncherController.RunProfiler(configuration, myTechnicalProfilingLifetime, myProfiler, NullProgressIndicator.Create(), profile => OnProfilerStart(profile, returnTargetExitCode));
    }
    
    private void OnSnapshotDone(ResponsibilityEventArgs<SnapshotDoneEventArgs> responsibility) {
      if (responsibility == null) throw new ArgumentNullException("responsibility");
      try {
        // Take claims the event from the responsibility wrapper before its data is used.
        SnapshotDoneEventArgs args = responsibility.Take();
        SnapshotIdentity snapshotIdentity = args.SnapshotIdentity;
        lock (myProfilingSessionsListAccess) {
          var tuple = myCoreToProfilingSessionMap[args.SnapshotIdentity.CoreIdentity];
          // The sequence index is cast to int to become the order number. The process info comes
          // from the session entry, not from the snapshot event.
          var rawSnapshotInfo = new RawSnapshotInfo(new SnapshotId(snapshotIdentity.SnapshotGuid), (int)snapshotIdentity.SequenceIndex, args.IndexFile, tuple.ProcessInfo);
          myLogger.Verbose("Raw snapshot done {0}", rawSnapshotInfo);
          tuple.Signal.Fire(rawSnapshotInfo);
        }
      } catch (Exception ex) {
        myLogger.Error(ex);
        throw;
      }
    }

    /// <summary>
    /// Pairs the signal that announces a session's raw snapshots with that session's process info.
    /// It is the value type of myCoreToProfilingSessionMap.
    /// </summary>
    private struct RawSnapshotInfoSignalTuple {
      public readonly Signal<RawSnapshotInfo> Signal;
      public readonly ProcessInfo ProcessInfo;

      public RawSnapshotInfoSignalTuple(Signal<RawSnapshotInfo> signal, ProcessInfo processInfo) {
        Signal = signal;
        ProcessInfo = processInfo;
      }
    }

    /// <summary>
    /// A host UI with no user. Every yes/no question is logged at info level and answered yes.
    /// </summary>
    private class MockHostUI : IHostUI {
      private readonly ILogger myLogger = Logger.GetLogger(typeof(MockHostUI));

      public bool ShowYesNo(string id, string message, bool defaultButton) {
        myLogger.Info(message);
        return true;
      }
    }
  }
}
