// Stand-in for the platform's logger entry point under its short namespace: the loggers of JetBrains.Util.Logging.Logger.
using JetBrains.Util;

namespace JetBrains.Logging
{
  public static class Logger
  {
    public static ILogger GetLogger<T>() => JetBrains.Util.Logging.Logger.GetLogger<T>();
  }
}
