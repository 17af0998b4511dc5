/*
 * Entry point for the console profiler. It prints a greeting and parses the command line into
 * profile options. It then builds and runs an application host in the console profiler environment
 * zone. Before the host runs, the parsed options and a shared exit-code holder are inserted into
 * the host's component container, so components inside it can read the options and report a
 * result.
 */
using System;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.Common.Util.Shell.ConsoleHelpers;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.DeprecatedOptions;
using JetBrains.dotTrace.ConsoleProfiler.ProfileOptions.Interafaces;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.Console;

namespace JetBrains.dotTrace.ConsoleProfiler.Descriptors
{
  public static class Program
  {
    /// <summary>
    /// Returned both when the host reports errors and when any exception escapes Main.
    /// </summary>
    const int HostInitializationErrorExitCode = 1024;

    [STAThread]
    public static int Main(string[] args)
    {
      try
      {
        OutputUtil.WriteLineOutput(CLI.GreetingOf("dotTrace Console Profiler", 0));

        var rootPath = FileSystemUtil.GetCurrentDirectory();
        CLI.StartupDirectory = rootPath;
        ICommandLine commandLine = new HostCommandLine(rootPath, args, Environment.CommandLine);

        // Tries the current option style first and falls back to the deprecated one. A null result
        // ends the run with the success code without starting the host.
        IProfileOptions? options = commandLine.ParseOptionsWithFallback<DotTraceProfileOptions,
          DeprecatedDotTraceProfileOptions, IProfileOptions?>(s => OutputUtil.WriteLineOutput(s));
        if (options == null)
          return ExitCode.Success;

        var consoleApplicationExitCode = new ConsoleApplicationExitCode();

        var environmentVerdict = JetHost.New
          .OnConsoleEngine(args)
          .OnPackagesInFlatFolder(Lazy.Of(() =>
            new ProductBinariesDirArtifact(Assembly.GetExecutingAssembly().GetPath().Directory)), null)
          .Hosted(HostInfo.CreateForCurrentWave("ConsoleProfiler"))
          .InEnvironmentZone<IConsoleProfilerEnvZone>()
          .CustomAdd(new InsertObjectToComponentContianerMixIn(consoleApplicationExitCode))
          .CustomAdd(new InsertObjectToComponentContianerMixIn(options))
          .CreateAndRun();

        // Components inside the host write this holder; a nonzero value is returned unchanged and
        // takes priority over any host errors.
        if (consoleApplicationExitCode.ExitCode != 0)
          return consoleApplicationExitCode.ExitCode;

        bool blame = environmentVerdict.IsWithErrors();
        return blame ? HostInitializationErrorExitCode : ExitCode.Success;
      }
      catch (Exception e)
      {
        OutputUtil.WriteLineError(e.Message);
        return HostInitializationErrorExitCode;
      }
    }
  }
}
