/*
 * Root of the new-style command line: it holds one command chosen from start, attach and xmlfile,
 * plus the internal debug-logging sub-options, and exposes them through read-only properties. Help
 * is shown under the name ConsoleProfiler on Windows and dotTrace.sh elsewhere, as chosen by the
 * two platform filter attributes. The static examples and the help epilog feed the help output,
 * and each example carries a platform filter instance.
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
  [SupportsHelpKeys]
  [SupportsHelpCommand]
  [AppName("ConsoleProfiler", typeof(WindowsOptionFilterAttribute))]
  [AppName("dotTrace.sh", typeof(MacAndLinuxOptionFilterAttribute))]
  [ImplicitGroupDefinition("<new-options-style>", HelpText = "New command line style unified with other JetBrains dotTools.")]  
  public class DotTraceProfileOptions : IProfileOptions
  {
    [UsageExamples]
    [PublicAPI]
    public static IEnumerable<UsageExample> GetExamples()
    {
      // The first two examples are tied to macOS and Linux and pin the runtime; the Mono one
      // passes mono as the executable and MyApp.exe as its argument.
      yield return new UsageExample(
        new DotTraceProfileOptions(
          new StartCommand(
            "snapshot.dtp", new SamplingProfileTypeOptions(PerformanceTimeMeasurement.CpuInstruction), FileSystemPath.Parse("MyApp", FileSystemPathInternStrategy.Default), runtime: ProfileRuntime.NetCore)),
        "Profile the 'MyApp' .NET Core application using the 'Sampling' mode, save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new MacAndLinuxOptionFilterAttribute());

      yield return new UsageExample(
        new DotTraceProfileOptions(
          new StartCommand(
            "snapshot.dtp", new TimelineProfileTypeOptions(), FileSystemPath.Parse("mono", FileSystemPathInternStrategy.Default), "MyApp.exe", runtime: ProfileRuntime.Mono)),
        "Profile the 'MyApp.exe' Mono application using the 'Timeline' mode, save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new MacAndLinuxOptionFilterAttribute());

      yield return new UsageExample(
        new DotTraceProfileOptions(
          new StartCommand(
            "snapshot.dtp", new TracingProfileTypeOptions(), FileSystemPath.Parse("MyApp.exe", FileSystemPathInternStrategy.Default))),
        "Profile the 'MyApp.exe' application using the 'Tracing' mode, save a snapshot to the 'snapshot.dtp' file in the current directory:",
        new WindowsOptionFilterAttribute());

      // The only AttachCommand example; TimeSpan.FromSeconds(30) is passed as takeSnapshotTimeout
      // to match the 30 seconds in its text.
      yield return new UsageExample(
        new DotTraceProfileOptions(
          new AttachCommand("snapshot.dtp", new SamplingProfileTypeOptions(), 1234,
                            takeSnapshotTimeout: TimeSpan.FromSeconds(30))),
        "Profile an already running application with PID=1234 using the default 'Sampling' mode; save a snapshot to the 'snapshot.dtp' file in the current directory on process exit. If the process does not finish in 30 seconds, take a snapshot and detach:",
        new WindowsOptionFilterAttribute());

    }

    [SubOptions] private readonly InternalOptions myInternalOptions;

    /// <summary>
    /// Holds the chosen command, one of the three listed types; OptionOrder 4000 is higher than the
    /// 3000 used by the InternalOptions fields.
    /// </summary>
    [CommandGroup(typeof(StartCommand), typeof(AttachCommand), typeof(XmlFileCommand))]
    [OptionOrder(4000)]
    private readonly IBaseMode myCommand;

    public DotTraceProfileOptions()
    {
    }

    /// <summary>
    /// The parameter named debugLogging takes a whole InternalOptions object; leaving it out stores
    /// null in myInternalOptions.
    /// </summary>
    public DotTraceProfileOptions(IBaseMode command, InternalOptions debugLogging = null)
    {
      myCommand = command;
      myInternalOptions = debugLogging;
    }

    public IBaseMode Command => myCommand;

    /// <summary>
    /// This and DebugLogging both read through myInternalOptions, so they need it to be non-null.
    /// </summary>
    public FileSystemPath LogFile => myInternalOptions.LogFile;

    public bool DebugLogging => myInternalOptions.DebugLogging;


    [HelpEpilog]
    public static void HelpEpilog(FormattedTextBuilder help)
    {
      // Each exit code is printed as its numeric value (format D) right-aligned in six characters,
      // followed by its label.
      help.LocalizedText("A performance snapshot is taken either by timeout (set in config) or after the profiled application finishes working.")
          .Break().NewLine()
          .LocalizedText("Exit codes: ").NewLine()
          .Text($"{ExitCode.Success,6:D}").LocalizedText(" = Success").NewLine()
          .Text($"{ExitCode.Failure,6:D}").LocalizedText(" = Failure");

      // The runtime note is added only off Windows, matching the platforms on which the .NET Core
      // and Mono examples are filtered.
      if (!PlatformUtil.IsRunningUnderWindows)
      {
        help.Break().NewLine().LocalizedText("Note: To profile a .NET Core application, use the Sampling profiling type. For Mono applications, use Timeline. Other profiling types are not applicable to these application types.");
      }
    }
  }
}
