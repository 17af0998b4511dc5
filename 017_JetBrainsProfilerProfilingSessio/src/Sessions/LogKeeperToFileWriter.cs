/*
 * Forwards messages added to an ILogKeeper into the application log for as long as a lifetime
 * lasts.
 */
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Profiler.Profile;

namespace JetBrains.Profiler.ProfilingSessions.Sessions
{
  public static class LogKeeperToFileWriter
  {
    public static void StreamMessagesToLog(this ILogKeeper logKeeper, Lifetime lifetime)
    {
      var logger = Logger.GetLogger(typeof(LogKeeperToFileWriter));
      // Bracket subscribes now and unsubscribes when the lifetime ends; both use the same local
      // function, so the removal matches the subscription.
      lifetime.Bracket(() => logKeeper.MessageAdded += DumpMessageToLogger,
        () => logKeeper.MessageAdded -= DumpMessageToLogger);
      return;

      void DumpMessageToLogger(MessageInfo info)
      {
        // Only Error and Warning are logged; any other severity is dropped.
        switch (info.Severity)
        {
          case AlertSeverity.Error:
            logger.Error(info.Message);
            break;
          case AlertSeverity.Warning:
            logger.Warn(info.Message);
            break;
        }
      }
    }
  }
}
