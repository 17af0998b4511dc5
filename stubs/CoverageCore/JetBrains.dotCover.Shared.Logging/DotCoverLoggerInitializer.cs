// Stand-in for the coverage tool's setting up of a product's log: from the start on, the product's messages of the
// level given (VERBOSE when none or an unknown one is given) and above go to the log file, relative to the folder the
// product started in.
using System;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Shared.Logging
{
  public static class DotCoverLoggerInitializer
  {
    /// <summary>The logs folder is carried only: the log goes to the file given.</summary>
    public static void Initialize(string productName, FileSystemPath startupDirectory, string logsFolder, string logFile, string logLevel)
    {
      if (string.IsNullOrEmpty(logFile))
        return;
      if (!Enum.TryParse(logLevel, true, out LoggingLevel level))
        level = LoggingLevel.VERBOSE;
      var path = FileSystemPath.Parse(logFile).ToAbsolutePath(startupDirectory);
      LogManager.Instance.AddOmnipresentLogger(Lifetime.Eternal, new FileLogEventListener(path), level);
      Logger.GetLogger(productName).Info($"{productName} logs to {path.FullPath} at {level}");
    }
  }
}
