// Stand-in for the platform's assertions of the thread that code runs on.
using System;
using JetBrains.Application.Threading;

namespace JetBrains.Threading
{
  public static class ThreadingAssertions
  {
    /// <summary>Throws on the main thread (the shell's locks').</summary>
    public static void AssertNonUIThread()
    {
      if (ShellLocks.Shell?.Dispatcher.CheckAccess() == true)
        throw new InvalidOperationException("This must not run on the main thread.");
    }
  }
}
