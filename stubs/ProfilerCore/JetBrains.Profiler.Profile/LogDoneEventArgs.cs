// Stand-in for the profiler's news of a finished log file of the host or a core.
using JetBrains.Util;

namespace JetBrains.Profiler.Profile
{
  public class LogDoneEventArgs
  {
    public LogDoneEventArgs(string logSource, FileSystemPath logFile)
    {
      LogSource = logSource;
      LogFile = logFile;
    }

    public string LogSource { get; }

    public FileSystemPath LogFile { get; }
  }
}
