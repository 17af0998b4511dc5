/*
 * Describes the start command, which launches a standalone application under profiling. It adds
 * the executable, its argument string, a working directory and a child-process mask to the shared
 * settings that the constructor hands to DefaultModeCommand, and exposes the four as read-only
 * properties. The executable is the required positional argument 1 and the arguments form the tail
 * at position 2; both use OptionOrder Int32.MaxValue so they sort after keyed options. The static
 * examples feed the help output, some wrapped in DotTraceProfileOptions and some given as a bare
 * command.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.CommandLineMapper.Attributes;

namespace JetBrains.dotTrace.ConsoleProfiler.ProfileOptions
{
  [CommandDefinition("start", HelpText="Start a standalone .NET application under profiling")]
  public sealed class StartCommand : DefaultModeCommand, IStandaloneCommand
  {
    /// <summary>
    /// When the flag is given without a value, EmptyValue makes the mask "*", which the help text
    /// describes as all child processes; the constructor's default for it is null.
    /// </summary>
    [StringOption("profile-child", SymbolicValue = "<mask>", EmptyValue = "*", HelpText =
        "Profile child processes started by the profiled application. " +
        "To specify which child processes must be profiled, use the <mask> by process name. The default mask is * (all child processes)")]
    [OptionOrder(3000)]
    private readonly string myProfileChildMask;

    /// <summary>
    /// MustExist asks for an existing directory; the constructor leaves it null by default.
    /// </summary>
    [DirectoryOption("work-dir", HelpText = "Path to the working directory of the profiled application", MustExist = true)]
    [OptionOrder(3000)]
    private readonly FileSystemPath myWorkingDirectory;

    [FileOption(1, "<executable>", HelpText = "Path to the executable of the profiled application", MustExist = true, IsRequired = true)]
    [OptionOrder(Int32.MaxValue)]
    private readonly FileSystemPath myExecutable;

    /// <summary>
    /// All remaining positional text after the executable goes into one string; a leading dash must
    /// be escaped with --, as the -.exe example shows.
    /// </summary>
    [NonKeyedTail(2, HelpText="Application arguments. " +
      "If argument (or <executable>) starts with dash (-), use double dash (--) to escape it. See the examples below")]
    [OptionOrder(Int32.MaxValue)]
    private readonly string myArguments;

    [UsageExamples]
    public static new IEnumerable<UsageExample> GetExamples()
    {
      yield return new UsageExample(
        new DotTraceProfileOptions(
          new StartCommand(
            "snapshot.dtp", new SamplingProfileTypeOptions(PerformanceTimeMeasurement.CpuInstruction),
            FileSystemPath.Parse("MyApp", FileSystemPathInternStrategy.Default), runtime: ProfileRuntime.NetCore)),
        "Profile the 'MyApp' .NET Core application using the 'Sampling' mode, save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new MacAndLinuxOptionFilterAttribute());

      yield return new UsageExample(
        new DotTraceProfileOptions(
          new StartCommand(
            "snapshot.dtp", new TimelineProfileTypeOptions(), FileSystemPath.Parse("mono", FileSystemPathInternStrategy.Default), "MyApp.exe", runtime: ProfileRuntime.Mono)),
        "Profile the 'MyApp.exe' Mono application using the 'Timeline' mode, save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new MacAndLinuxOptionFilterAttribute());

      yield return new UsageExample(
        new StartCommand(
          "snapshot.dtp", new SamplingProfileTypeOptions(), FileSystemPath.Parse("MyApp.exe", FileSystemPathInternStrategy.Default)),
        "Profile the standalone application 'MyApp.exe' using the default 'Sampling' mode; save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new WindowsOptionFilterAttribute());

      yield return new UsageExample(
        new StartCommand(
          "snapshot.dtp", new TracingProfileTypeOptions(), FileSystemPath.Parse("MyApp.exe", FileSystemPathInternStrategy.Default), "arg1 /arg2"),
        "Profile the standalone application 'MyApp.exe' with arguments 'arg1 /arg2' using the 'Tracing' profiling mode; save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new WindowsOptionFilterAttribute());

      // Uses an executable and an argument that both start with a dash to show the double-dash
      // escaping from the argument help text.
      yield return new UsageExample(
        new StartCommand(
          "snapshot.dtp", new LineByLineProfileTypeOptions(), FileSystemPath.Parse("-.exe", FileSystemPathInternStrategy.Default), "-arguments"),
        "Profile the standalone application '-.exe' with the argument '-arguments' using the 'LineByLine' profiling mode; save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new WindowsOptionFilterAttribute());
    }

    public StartCommand()
    {
    }

    /// <summary>
    /// Timing, exit-code, snapshot, profile-type, API, update-check and runtime settings go to the
    /// base constructor in its own parameter order; only the four start-specific values are stored
    /// here, and runtime defaults to ProfileRuntime.Any.
    /// </summary>
    public StartCommand(string storeSnapshotLocation, IProfileTypeOptions profileType, FileSystemPath executable, string arguments = null,
      FileSystemPath workingDirectory = null, string profileChildMask = null, bool useApi = false, TimeSpan? takeSnapshotTimeout = null, bool transparentExitCodeOption = false,
      bool noCheckForUpdates = false, ProfileRuntime runtime = ProfileRuntime.Any)
      : base(takeSnapshotTimeout, transparentExitCodeOption, storeSnapshotLocation, profileType, useApi, noCheckForUpdates, runtime)
    {
      myProfileChildMask = profileChildMask;
      myWorkingDirectory = workingDirectory;
      myExecutable = executable;
      myArguments = arguments;
    }

    public FileSystemPath Application => myExecutable;

    public string Arguments => myArguments;

    public FileSystemPath WorkingDirectory => myWorkingDirectory;

    public string ProfileProcessesMask => myProfileChildMask;
  }
}
