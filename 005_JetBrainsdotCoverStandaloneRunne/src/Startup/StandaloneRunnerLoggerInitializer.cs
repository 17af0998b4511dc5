/*
 * Sets up file logging for the runner from command-line keys, and does nothing when no LogFile key
 * is present.
 */
using JetBrains.Annotations;
using JetBrains.Application.Hosting;
using JetBrains.dotCover.Shared.Logging;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  internal static class StandaloneRunnerLoggerInitializer
  {
    public static void Initialize([NotNull] IHostCommandLine commandLine)
    {
      if (!commandLine.IsKeyDefined("LogFile"))
        return;

      // Passes the startup directory together with the LogFile and LogLevel values exactly as read
      // from the command line.
      DotCoverLoggerInitializer.Initialize("dotCover Standalone Runner", commandLine.StartupDirectory,
        null, commandLine.TryGetKeyValue("LogFile"), commandLine.TryGetKeyValue("LogLevel"));
    }
  }
}
