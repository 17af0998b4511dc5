/*
 * Describes the older command-line syntax as attribute-annotated fields that the command-line
 * mapper fills in. Command then turns those fields into a command object. The configuration source
 * is either an XML configuration file or command-line arguments that start an application or
 * attach to a process. Shared options, such as the timeout and the transparent exit code, are
 * copied into whichever command is built, with the timeout converted from seconds to a TimeSpan.
 * The start and attach commands always request ProfileRuntime.Any, and this style reports no core
 * options.
 */
using System;
using JetBrains.CommandLine.Interop.Profiler;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.DeprecatedOptions
{
  [SupportsHelpKeys, AppName("ConsoleProfiler")]
  [ImplicitGroupDefinition("<old-options-style>",
    HelpText = "Old (backward compatible) command line style. Expect it to be removed in future.")]
  public sealed class DeprecatedDotTraceProfileOptions : IProfileOptions
  {
    /// <summary>
    /// Holds either a CommandLineMode or an XmlMode instance; IsRequired means one of the two
    /// sources must be given.
    /// </summary>
    [ImplicitGroup("<config-source>", typeof(CommandLineMode), new[] { typeof(XmlMode) }, IsRequired = true,
      HelpText = "Profiling configuration source: either XML file or command-line arguments. See details below.")]
    readonly IMode myCommand;

    /// <summary>
    /// Whole seconds. For example, 30 becomes TimeSpan.FromSeconds(30), or 00:00:30, and 0 becomes
    /// TimeSpan.Zero, which the help text describes as no timeout.
    /// </summary>
    [IntOption("timeout", SymbolicValue = "<timeout-in-sec>",
      HelpText =
        "Maximal profiling session time in seconds. Once the session ends, the profiler automatically takes a performance snapshot. 0 or no timeout parameter disables finishing session by timeout.")]
    readonly int myTakeSnapshotTimeout;

    [BoolOption("transparent_exit_code",
      HelpText = "Return exit code of the profiled app. If profiling fails, the profiler returns -1.")]
    readonly bool myTransparentExitCodeOption;

    [FileOption("log_file", HelpText = "File name for saving logs")]
    FileSystemPath? myLogFile;

    [BoolOption("debug_logging", HelpText = "Enable debug logging")]
    readonly bool myDebugLogging;

    [BoolOption("no-check-for-updates", Alias = "no-updates", HelpText = "Disable checking for updates")]
    readonly bool myNoCheckForUpdates;

    /// <summary>
    /// Builds a new command object on every read; each command gets this style's update check
    /// setting.
    /// </summary>
    public IBaseMode Command
    {
      get
      {
        // XML style: the config path and snapshot location come from the two positional arguments;
        // no profile type or API flag is passed for this command.
        if (myCommand is XmlMode xmlMode)
          return new XmlFileCommand(xmlMode.ConfigPath, xmlMode.StoreSnapshotLocation,
            TimeSpan.FromSeconds(myTakeSnapshotTimeout), myTransparentExitCodeOption, myNoCheckForUpdates);

        if (myCommand is CommandLineMode h)
        {
          // Start and attach differ only in their target. Start uses an application, arguments,
          // working directory and process mask; attach uses a process id. Both take the snapshot
          // location, profile type and API flag from the shared CommandLineMode.
          if (h.ImplicitCommand is StartImplicitCommand implicitCommand)
            return new StartCommand(h.StoreSnapshotLocation, h.ProfileTypeOption,
              implicitCommand.Application,
              implicitCommand.Arguments,
              implicitCommand.WorkingDirectory, implicitCommand.ProfileProcessesMask,
              h.UseApi,
              TimeSpan.FromSeconds(myTakeSnapshotTimeout),
              myTransparentExitCodeOption,
              myNoCheckForUpdates,
              ProfileRuntime.Any);

          if (h.ImplicitCommand is AttachImplicitCommand attachCommand)
            return new AttachCommand(h.StoreSnapshotLocation, h.ProfileTypeOption, attachCommand.Pid,
              h.UseApi,
              TimeSpan.FromSeconds(myTakeSnapshotTimeout),
              myTransparentExitCodeOption, myNoCheckForUpdates, ProfileRuntime.Any);
        }

        // Reached when myCommand is null or of another type, or when the CommandLineMode holds an
        // implicit command other than start or attach.
        throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// No field in this style maps to core options, so null is reported.
    /// </summary>
    public IProfilerCoreOptions? CoreOptions => null;

    public FileSystemPath? LogFile => myLogFile;
    public bool DebugLogging => myDebugLogging;
    public bool NoCheckForUpdates => myNoCheckForUpdates;
  }

  /// <summary>
  /// XML source; both positional arguments are required.
  /// </summary>
  [ImplicitGroupDefinition("<config-file>",
    HelpText = "Take profiling configuration from an XML file (can be created with the Configuration2Xml tool).")]
  public sealed class XmlMode : IMode
  {
    /// <summary>
    /// Positional argument 0; it must name an existing file.
    /// </summary>
    [FileOption(0, "<config-path>", MustExist = true, IsRequired = true, HelpText = "path to configuration file")]
    public readonly FileSystemPath ConfigPath;

    /// <summary>
    /// Positional argument 1; it is a plain string rather than a checked path, so it may name a
    /// directory or a file.
    /// </summary>
    [StringOption(1, "<snapshot-path>", IsRequired = true,
      HelpText = "path to the directory (or file) where performance snapshots must be saved")]
    public readonly string StoreSnapshotLocation;
  }

  /// <summary>
  /// Implicit start command: the executable to launch, plus optional arguments, working directory
  /// and child-process mask, which Command passes into a StartCommand.
  /// </summary>
  [ImplicitGroupDefinition("<implicit-start>", HelpText = "Profile a standalone application.")]
  public sealed class StartImplicitCommand : IImplicitCommand
  {
    [FileOption("app", MustExist = true, IsRequired = true, HelpText = "path to the profiled executable")]
    public readonly FileSystemPath Application;

    [StringOption("args", SymbolicValue = "<app-arguments>", HelpText = "arguments for the profiled app")]
    public readonly string Arguments;

    [DirectoryOption("work_dir", MustExist = true, HelpText = "path to the app working directory")]
    public readonly FileSystemPath WorkingDirectory;

    [StringOption("child_process_filter", SymbolicValue = "<mask>",
      HelpText =
        "mask for processes you want to profile (* wildcard is supported). By default, only the first started process is profiled")]
    public readonly string ProfileProcessesMask;
  }
}
