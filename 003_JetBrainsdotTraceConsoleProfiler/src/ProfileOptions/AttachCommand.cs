/*
 * Defines the "attach" command: a required integer process ID on top of the settings carried by
 * DefaultModeCommand and BaseModeCommand. The parameterless constructor leaves every field at its
 * default. The full constructor passes the shared settings up the chain and stores only the PID
 * itself. GetExamples builds one fully populated instance and pairs it with a description for help
 * output.
 */
using System;
using System.Collections.Generic;
using JetBrains.CommandLine.Attributes;
using JetBrains.CommandLine.Interop.Attributes;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [CommandDefinition("attach", HelpText = "Attach profiler to a running .NET process")]
  [WindowsOptionFilter]
  public sealed class AttachCommand : DefaultModeCommand, IAttachCommand
  {
    /// <summary>
    /// Declared as required positional option 1. The parameterless constructor never sets it, so
    /// for such objects the value comes only from whatever fills the attributed fields.
    /// </summary>
    [OptionOrder(0)]
    [IntOption(1, "<pid>", IsRequired = true, HelpText = "ID of the profiled process")]
    private readonly int myPid;

    public AttachCommand()
    { }

    /// <summary>
    /// Arguments are forwarded positionally in DefaultModeCommand's order, which puts the timeout
    /// first and the location third, unlike this constructor's own order. A null timeout becomes
    /// TimeSpan.Zero in BaseModeCommand.
    /// </summary>
    public AttachCommand(
      string storeSnapshotLocation,
      IProfileTypeOptions profileType,
      int pid,
      bool useApi = false,
      TimeSpan? takeSnapshotTimeout = null,
      bool transparentExitCodeOption = false,
      bool noCheckForUpdates = false,
      ProfileRuntime runtime = ProfileRuntime.Any)
      : base(takeSnapshotTimeout, transparentExitCodeOption, storeSnapshotLocation, profileType,useApi,noCheckForUpdates,runtime)
    {
      myPid = pid;
    }

    public int Pid => myPid;

    [UsageExamples]
    public static IEnumerable<UsageExample> GetExamples()
    {
      // The example uses a 30-second timeout so its text can promise a snapshot and a detach after
      // 30 s. Runtime Any and the false flags repeat the constructor's own defaults.
      yield return new UsageExample(new AttachCommand(
          storeSnapshotLocation: "snapshot.dtp",
          profileType: new SamplingProfileTypeOptions(),
          pid: 1234,
          useApi: false,
          takeSnapshotTimeout: TimeSpan.FromSeconds(30),
          transparentExitCodeOption: false,
          noCheckForUpdates: false,
          runtime: ProfileRuntime.Any),
        "Profile an already running application with PID=1234 using the default 'Sampling' mode; " +
        "save a snapshot to the 'snapshot.dtp' file in the current directory on process exit. " +
        "If the process does not finish in 30 seconds, take a snapshot and detach:");
    }
  }
}
