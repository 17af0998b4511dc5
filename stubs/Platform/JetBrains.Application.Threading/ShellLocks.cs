// Stand-in for the platform's shell locks: reading is allowed on the main thread, the one that created the locks.
using System;
using System.Threading;

namespace JetBrains.Application.Threading
{
  public class ShellLocks : IShellLocks
  {
    private readonly Thread myMainThread = Thread.CurrentThread;

    public void AssertReadAccessAllowed()
    {
      if (Thread.CurrentThread != myMainThread)
        throw new InvalidOperationException("Read access is allowed only on the main thread.");
    }
  }
}
