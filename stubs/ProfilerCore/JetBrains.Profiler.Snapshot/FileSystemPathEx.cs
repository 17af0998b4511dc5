// Stand-in for the profiler's helpers of snapshot folders.
using System;
using JetBrains.Util;

namespace JetBrains.Profiler.Snapshot
{
  public static class FileSystemPathEx
  {
    /// <summary>Deletes the folder when it is empty; what fails is logged.</summary>
    public static void DeleteDirectoryIfEmptySilent(FileSystemPath directory, ILogger logger)
    {
      try
      {
        if (directory.ExistsDirectory && directory.GetDirectoryEntries().Count == 0)
          directory.DeleteDirectoryNonRecursive();
      }
      catch (Exception exception)
      {
        logger.Log(LoggingLevel.WARN, exception.Message, exception);
      }
    }
  }
}
