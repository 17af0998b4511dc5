/*
 * Test helpers that set a file system tracker's Enabled flag and return a disposable that restores
 * the earlier value, so tracking can be switched for one scope.
 */
using System;
using JetBrains.Application.FileSystemTracker;
using JetBrains.DataFlow;

namespace JetBrains.TestFramework.Utils
{
  public static class FileSystemTrackerTestUtil
  {
    public static IDisposable Enable(this IFileSystemTracker fileSystemTracker)
    {
      return fileSystemTracker.SetEnabled(true);
    }

    public static IDisposable Disable(this IFileSystemTracker fileSystemTracker)
    {
      return fileSystemTracker.SetEnabled(false);
    }

    public static IDisposable SetEnabled(this IFileSystemTracker fileSystemTracker, bool state)
    {
      var oldState = fileSystemTracker.Enabled;
      fileSystemTracker.Enabled = state;
      // Disposing writes back the value captured before the change, whatever the flag holds at
      // that moment.
      return Disposable.CreateAction(() => fileSystemTracker.Enabled = oldState);
    }
  }
}
