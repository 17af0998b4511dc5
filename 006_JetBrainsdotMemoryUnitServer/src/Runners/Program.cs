/*
 * Entry point that prints a greeting, then picks one of two runners by looking at the raw
 * arguments. The older runner receives the argument array, while the newer one reads the process
 * command line itself.
 */
using System;
using JetBrains.Util;
using JetBrains.Util.CommandLineMapper;
using JetBrains.dotMemoryUnit.Interface;

namespace JetBrains.dotMemoryUnit.Server.Runners
{
  public static class Program
  {
    [STAThread]
    public static int Main(string[] args)
    {
      string productInfo = $"{"dotMemory Unit"} {DotMemoryUnitConstants.Version} part of";
      Console.WriteLine(CLI.GreetingOf(productInfo, 2015));

      switch (DetectCommandLineStyle(args))
      {
        case 2:
          return DotMemoryUnit2Runner.RunDotMemoryUnit2(args);

        case 3:
          return DotMemoryUnit3Runner.RunDotMemoryUnit3();

        // Any value other than 2 or 3 is reported as unsupported, with the Failure code.
        default:
          Console.Error.WriteLine("Not supported command-line style.");
          return DotMemoryUnitServiceConstants.ExitCode.Failure;
      }
    }

    private static int DetectCommandLineStyle(string[] args)
    {
      // The first argument that settles the style wins. A -TargetExecutable= or /TargetExecutable:
      // key gives style 2, and other keys are skipped. A non-key argument gives 2 if it is an .xml
      // or .config path and 3 otherwise, as does an empty argument list. Example: settings.xml
      // returns 2, while app.exe returns 3.
      foreach (string arg in args)
      {
        if (arg.StartsWith("-") || arg.StartsWith("/"))
        {
          int pos = arg.IndexOfAny(new[] { '=', ':' });
          if (pos > 0)
          {
            string key = arg.Substring(1, pos - 1);
            if (key.Equals("TargetExecutable", StringComparison.OrdinalIgnoreCase))
            {
              return 2;
            }
          }
        }
        else
        {
          FileSystemPath path = FileSystemPath.TryParse(arg);
          if (path.IsEmpty)
          {
            return 3;
          }

          string extension = path.ExtensionNoDot;
          if (!extension.Equals("xml", StringComparison.OrdinalIgnoreCase) && !extension.Equals("config", StringComparison.OrdinalIgnoreCase))
          {
            return 3;
          }

          return 2;
        }
      }

      return 3;
    }
  }
}
