// Stand-in for the profiler's helpers of logs: a finished log of the profiler host or a core is copied, line by line,
// into the product's own log, under a category named after its source.
using System.IO;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Profiler.Launcher
{
  public static class LoggingUtils
  {
    public static void EmbedProfilerLogIntoMainLog(string logFile, string logSource)
    {
      var logger = Logger.GetLogger("Profiler." + logSource);
      foreach (var line in File.ReadAllLines(logFile))
        logger.Info(line);
    }
  }
}
