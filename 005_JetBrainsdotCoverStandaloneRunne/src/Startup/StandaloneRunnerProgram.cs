/*
 * Entry point of the standalone runner. It builds the command line and sets up logging. It then
 * creates the shell host for the entry-point zone with three host mixins, shows the splash screen
 * and runs the message loop until it returns. Any exception from the host steps is logged and
 * reported in a message box.
 */
using System;
using System.Windows;
using JetBrains.Application.Env;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.dotCover.Shared.DotCoverHost;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  internal static class StandaloneRunnerProgram
  {
    private static readonly IJetHostMixin[] ourStandaloneMixins =
    {
      new InitStdWindowsAppFxHostMixin(),
      new NativeComponentManagerProxyHostMixin(),
      new ActiproControlsHostMixin()
    };

    /// <summary>
    /// WPF windows, including the splash screen and the message box, need a single-threaded
    /// apartment thread.
    /// </summary>
    [STAThread]
    public static void Main(string[] args)
    {
      IHostCommandLine commandLine = new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), args);
      // Runs before the try block, so a failure while creating the host can already be written to
      // the log file.
      StandaloneRunnerLoggerInitializer.Initialize(commandLine);

      try
      {
        var host = new ShellBasedHost(typeof(IStandaloneRunnerEntryPointEnvZone), commandLine, ourStandaloneMixins);
        StandaloneRunnerSplashScreen.Show();
        host.RunMessageLoop();
      }
      catch (Exception e)
      {
        Logger.LogExceptionSilently(e);
        ShowMessage($"Failed to start product. {e.Message}");
      }
    }

    private static void ShowMessage(string text)
    {
      System.Windows.MessageBox.Show(text, "Examplesoft dotCover", MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }
  }
}
