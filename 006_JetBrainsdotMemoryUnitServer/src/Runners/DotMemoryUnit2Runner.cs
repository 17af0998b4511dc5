/*
 * Legacy console entry point. It parses the old-style arguments, configures logging from them, and
 * prints in yellow an equivalent Unix-style command line as the recommended replacement. It then
 * runs the server through DotMemoryUnitRunner.Run. An ExitException returns its own exit code and
 * output, and any other exception returns Failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.Application.Hosting;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Logging;
using JetBrains.dotMemory.Shellless.ConsoleUtils;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.dotMemoryUnit.Interop.Console;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server.Runners
{
  [Obsolete("Backward compatibility entry point. The new one is DotMemoryUnit3")]
  public static class DotMemoryUnit2Runner
  {
    public static int RunDotMemoryUnit2(string[] args)
    {
      using (var lifetime = new TransientLifetime("Console")) {
        try {
          ICommandLine ici;
          var bag = CommandLineArgumentsBag.ParseCommandLine(args, out ici);
          // ourLogger is replaced only here; if parsing throws first, the catch blocks use the
          // static default logger.
          ourLogger = SetupLogging(lifetime, bag);

          var options = CommandLineArgumentsBag.ToOptions(bag);
          ourLogger.CatchSilent(() => {
            var builder = CLI.Builder.UnixStyle<DotMemoryUnitOptions>();

            var sb = new StringBuilder();
            sb.Append(builder.AppNameDotExe).Append(' ').Append(builder.BuildArguments(options));

            using (ConsoleDecoration.ForegroundColor(ConsoleColor.Yellow)) {
              // A single argument is the XML configuration file form, which gets its own warning
              // text.
              if (args.Length == 1)
                Console.WriteLine(@"Configuration via an XML file will not be supported in future releases. We recommend that you use a .bat or .cmd file instead:");
              else
                Console.WriteLine(@"You are using deprecated command-line style which will not be supported in future releases. Recommended replacement:");
              Console.WriteLine(sb);
            }
          });
          return DotMemoryUnitRunner.Run(options);
        }
        catch (ExitException e) {
          ILoggerEx.Warn(ourLogger, e.Output);

          // The output of an ExitException is printed in white for the success code and in red for
          // any other code.
          var color = (e.ExitCode == DotMemoryUnitServiceConstants.ExitCode.Success) ? ConsoleColor.White : ConsoleColor.Red;
          using (ConsoleDecoration.ForegroundColor(color))
            Console.WriteLine(e.Output);

          return e.ExitCode;
        }
        catch (Exception e) {
          ILoggerEx.Error(ourLogger, e);

          using (ConsoleDecoration.ForegroundColor(ConsoleColor.Red))
            Console.WriteLine(e.Message);

          return DotMemoryUnitServiceConstants.ExitCode.Failure;
        }
      }
    }

    private static ILogger SetupLogging(Lifetime lifetime, Dictionary<string, object> bag)
    {
      // A missing key leaves the value null, and the as casts below also turn any non-string value
      // into null.
      bag.TryGetValue("LogLevel", out var loglevel);
      bag.TryGetValue("LogFile", out var logfile);
      LoggingInitializer.Initialize(lifetime, logfile as string, loglevel as string);
      return Logger.GetLogger("dotMemoryUnit");
    }

    private static ILogger ourLogger = Logger.GetLogger("dotMemoryUnit");
  }
}
