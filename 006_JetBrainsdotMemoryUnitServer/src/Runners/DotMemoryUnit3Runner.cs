/*
 * Runs the newer command-line style. It sets the compatibility version to 3 and starts logging
 * inside a lifetime that lasts for the run. It then maps the raw process command line onto
 * DotMemoryUnitOptions, creates the needed files and directories and passes the options to
 * DotMemoryUnitRunner. An ExitException with the success code prints its text as information; any
 * other code prints an error and is logged, and other exceptions become the Failure code.
 */
using System;
using JetBrains.CommandLine.Interop.Logging;
using JetBrains.Common.Util;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.dotMemory.Shellless.ConsoleUtils;
using JetBrains.dotMemory.Logging;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.Logging;
using JetBrains.Lifetimes;

namespace JetBrains.dotMemoryUnit.Server.Runners
{
  public static class DotMemoryUnit3Runner
  {
    public static readonly string AssemblyName = typeof(DotMemoryUnit3Runner).Assembly.GetName().Name;
    public static readonly string ExecutableName = AssemblyName + ".exe";

    private static readonly IConsole ourConsole = new StandardConsole();
    private static readonly ILogger ourLogger = Logger.GetLogger(typeof(DotMemoryUnit3Runner));

    public static int RunDotMemoryUnit3()
    {
      DotMemoryUnitServiceConstants.CompatibilityVersion = 3;

      using (TransientLifetime lifetime = new TransientLifetime("Console"))
      {
        // Logging starts before the full options are mapped, so errors from mapping or running can
        // be logged.
        InitializeLogging(lifetime);

        try
        {
          ICommandLineMapper<DotMemoryUnitOptions> mapper = CreateCommandLineMapper();
          DotMemoryUnitOptions options = MapCommandLine(mapper);

          options.EnsureFilesAndDirectories(mapper.HelpGenerator.OptionFormatter);

          return DotMemoryUnitRunner.Run(options);
        }
        catch (ExitException exitException)
        {
          int exitCode = exitException.ExitCode;

          if (exitCode != DotMemoryUnitServiceConstants.ExitCode.Success)
          {
            ourConsole.Error(exitException.Output);
            ourLogger.Error(exitException);
          }
          else
          {
            ourConsole.Info(exitException.Output);
          }

          return exitCode;
        }
        catch (Exception exception)
        {
          ourConsole.Error(exception.Message);
          ourLogger.Error(exception);
          return DotMemoryUnitServiceConstants.ExitCode.Failure;
        }
      }
    }

    private static void InitializeLogging(Lifetime lifetime)
    {
      LoggingOptions options = null;

      try
      {
        // Only the logging keys are extracted; excess arguments and undefined keys are ignored.
        // Any failure falls back to default LoggingOptions, so logging is always initialized.
        ICommandLineMapper<LoggingOptions> loggingOptionsMapper = CLI.Mapper.Custom<LoggingOptions>(config => config.IgnoreExcessiveArguments());
        ICommandLineParser parser = CLI.Parser.Universal(Environment.CommandLine, config => config.TreatUndefinedKeyAsIs());
        options = loggingOptionsMapper.Map(parser);
      }
      catch (Exception)
      {
        // ignored
      }

      if (options == null)
        options = new LoggingOptions();

      LoggingInitializer.Initialize(lifetime, options.LogFile, options.LogLevel);
    }

    private static ICommandLineMapper<DotMemoryUnitOptions> CreateCommandLineMapper()
    {
      return CLI.Mapper.Custom<DotMemoryUnitOptions>(config => config.UnixStyleHelp(32));
    }

    private static DotMemoryUnitOptions MapCommandLine(ICommandLineMapper<DotMemoryUnitOptions> mapper)
    {
      ICommandLineParser parser = CLI.Parser.Universal(Environment.CommandLine);

      // A help request ends the run by throwing an ExitException with the success code, which
      // RunDotMemoryUnit3 prints as information.
      DotMemoryUnitOptions options = mapper.Map(parser, help => throw new ExitException(help, DotMemoryUnitServiceConstants.ExitCode.Success));

      return options;
    }
  }
}
