/*
 * Entry point that requires exactly two arguments, a port and a logger path, and passes them to a
 * newly started session controller.
 */
using System;
using JetBrains.Platform.MsBuild.TaskCommon;

namespace JetBrains.Platform.MsBuild.TaskEntryPoint
{
  internal class TaskEntryPointProgram
  {
    [STAThread]
    public static int Main(string[] args)
    {
      if (args.Length != 2)
      {
        Console.WriteLine("Usage: MsBuild.TaskEntryPoint.exe port loggerPath");
        return 1;
      }

      var port = args[0];
      var loggerPath = args[1];
      var controller = new MsBuildSessionController();
      // Start takes the logger path first and the port second, the reverse of the command-line
      // order.
      controller.Start(loggerPath, port);
      return 0;
    }
  }
}
