// Stand-in for the unit test framework's lock of its model: readers share it, a writer holds it alone.
using System;
using System.Threading;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public static class UT
  {
    private static readonly ReaderWriterLockSlim ourLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    public static IDisposable ReadLock()
    {
      ourLock.EnterReadLock();
      return new Releaser(ourLock.ExitReadLock);
    }

    private sealed class Releaser : IDisposable
    {
      private Action myRelease;

      public Releaser(Action release)
      {
        myRelease = release;
      }

      public void Dispose()
      {
        myRelease?.Invoke();
        myRelease = null;
      }
    }
  }
}
