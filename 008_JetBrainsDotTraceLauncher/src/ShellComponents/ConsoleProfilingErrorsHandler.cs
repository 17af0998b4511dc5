/*
 * Shell component that replaces the message-box error path for failed profiling with logging and a
 * shutdown request.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.Profiler.ProfilingSessions.ShellComponents.Sessions;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.DotTraceLauncher.ShellComponents
{
  [ShellComponent]
  public class ConsoleProfilingErrorsHandler : MessageBoxErrorsHandler
  {
    [NotNull] private readonly ApplicationShutdownRequests myShutdown;
    [NotNull] private readonly ILogger myLogger = Logger.GetLogger<ConsoleProfilingErrorsHandler>();

    public ConsoleProfilingErrorsHandler([NotNull] IWindowBranding windowBranding,
      [NotNull] ApplicationShutdownRequests shutdown)
      : base(windowBranding)
    {
      myShutdown = shutdown;
    }

    /// <summary>
    /// Logs the message instead of delegating to the base handler, then requests shutdown with the
    /// Normal status, so a failed profile still ends the process through the regular shutdown path
    /// rather than leaving it waiting.
    /// </summary>
    public override void FailedProfile(string message)
    {
      myLogger.Error(message);
      myShutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Normal);
    }
  }
}
