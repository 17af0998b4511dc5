/*
 * Holds the options shared by every profiling mode: where snapshots go, whether an existing file
 * may be overwritten, the session timeout, exit-code propagation and the update check. Each value
 * sits in a readonly field carrying its option attributes and is exposed through a get-only
 * property, so derived commands and the runner read it without changing it. The parameterless
 * constructor leaves all fields at their defaults. The other constructor fills four of them but
 * never sets myOverwrite, so objects built through it report Overwrite as false.
 */
using System;
using JetBrains.CommandLine.Attributes;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  public abstract class BaseModeCommand : IBaseMode
  {
    [OptionOrder(3000)]
    [StringOption("save-to",DefaultValue = ".",
      HelpText = "Path to the directory (or file) where performance snapshots must be saved. " +
                 "If not specified, snapshots are saved to the current directory")]
    private readonly string myStoreSnapshotLocation;

    [OptionOrder(3000)]
    [BoolOption("overwrite", HelpText = "Overwrite the snapshot file if it exists")]
    private readonly bool myOverwrite;

    [OptionOrder(3000)]
    [TimeSpanOption("timeout", HelpText = "Max profiling session time; once the session ends, " +
                                          "the profiler automatically takes a performance snapshot")]
    private readonly TimeSpan myTakeSnapshotTimeout;

    [OptionOrder(3000)]
    [BoolOption("propagate-exit-code",
      HelpText = "Return exit code of the profiled application. Otherwise, the profiler returns " +
                 "its own exit codes: ${ExitCode.Success} for success and ${ExitCode.Failure} " +
                 "for failure. Note that if profiling fails, the profiler returns ${ExitCode.Failure} " +
                 "even if ${FormattedKey} was specified")]
    private readonly bool myTransparentExitCodeOption;

    [OptionOrder(3000)]
    [BoolOption("no-check-for-updates", Alias = "no-updates", HelpText = "Disable checking for updates")]
    private readonly bool myNoCheckForUpdates;

    protected BaseModeCommand()
    {
    }

    protected BaseModeCommand(string storeSnapshotLocation, TimeSpan? takeSnapshotTimeout, bool transparentExitCodeOption, bool noCheckForUpdates)
    {
      myStoreSnapshotLocation = storeSnapshotLocation;
      // A null timeout is stored as TimeSpan.Zero, so the property never needs to represent
      // absence; for example, passing null gives TakeSnapshotTimeout == 00:00:00.
      myTakeSnapshotTimeout = takeSnapshotTimeout ?? TimeSpan.Zero;
      myTransparentExitCodeOption = transparentExitCodeOption;
      myNoCheckForUpdates = noCheckForUpdates;
    }

    public TimeSpan TakeSnapshotTimeout => myTakeSnapshotTimeout;

    public bool TransparentExitCodeOption => myTransparentExitCodeOption;

    public string StoreSnapshotLocation => myStoreSnapshotLocation;

    public bool Overwrite => myOverwrite;

    public bool NoCheckForUpdates => myNoCheckForUpdates;
  }
}
