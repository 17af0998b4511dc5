// Stand-in for the memory profiler's set-up of logging for a console program: the records at the level and above go to
// the log file while the lifetime lasts. Without a file, nothing is logged.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemory.Logging
{
  public static class LoggingInitializer
  {
    /// <summary>The level is a name of LoggingLevel, whatever its case; Info when none is given.</summary>
    public static void Initialize(Lifetime lifetime, string logFile, string logLevel)
    {
      if (string.IsNullOrEmpty(logFile))
        return;
      var level = string.IsNullOrEmpty(logLevel) ? LoggingLevel.INFO : (LoggingLevel) Enum.Parse(typeof(LoggingLevel), logLevel, true);
      var listener = new FileLogEventListener(FileSystemPath.Parse(logFile));
      LogManager.Instance.AddOmnipresentLogger(lifetime, listener, level);
    }
  }
}
