/*
 * Entry point that runs a console host built from the command-line arguments, with packages loaded
 * from the executing assembly's folder, inside the launcher environment zone. A shared exit-code
 * object is placed in the component container so components can report a code that Main reads once
 * the host returns.
 */
using System;
using System.Reflection;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.DotTraceLauncher.Descriptors;
using JetBrains.Util;

namespace JetBrains.DotTraceLauncher.Descriptors
{
  public static class Program
  {
    [STAThread]
    public static int Main(string[] args)
    {
      var exitCode = new Common.Util.Shell.ConsoleHelpers.ConsoleApplicationExitCode();

      var verdict = JetHostItems.CreateAndRun(
        JetHostItems.CustomAdd(WindowsApplicationHost
          .InEnvironmentZone<IDotTraceLauncherEnvironmentZone>(
            WindowsApplicationHost.Hosted(
              WindowsApplicationHost.OnPackagesInFlatFolder(
                WindowsApplicationHost
                  .OnConsoleEngine(JetHost.New, args),
                Lazy.Of(() => new ProductBinariesDirArtifact(Assembly.GetExecutingAssembly().GetPath().Directory)),
                null),
              HostInfo.CreateForCurrentWave("DotTraceLauncher"))),
        new Common.Util.Shell.ConsoleHelpers.InsertObjectToComponentContianerMixIn(exitCode))
      );

      // A code set by a component wins, so 3 is returned even when the verdict is clean; only when
      // it stays 0 does the verdict choose between 1 and 0.
      if (exitCode.ExitCode != 0) return exitCode.ExitCode;

      return verdict.IsWithErrors() ? 1 : 0;
    }
  }
}
