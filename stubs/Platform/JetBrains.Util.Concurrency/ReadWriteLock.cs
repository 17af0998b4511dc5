// Stand-in for the platform's lock of readers and writers: a reader or the writer holds its side while it uses it.
using System;

namespace JetBrains.Util.Concurrency
{
  public class ReadWriteLock
  {
    private readonly System.Threading.ReaderWriterLockSlim myLock =
      new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

    public ReadWriteLock()
    {
      ReadLock = new Side(myLock.EnterReadLock, myLock.ExitReadLock);
      WriteLock = new Side(myLock.EnterWriteLock, myLock.ExitWriteLock);
    }

    public Side ReadLock { get; }

    public Side WriteLock { get; }

    /// <summary>One side of the lock.</summary>
    public sealed class Side
    {
      private readonly Action myEnter;
      private readonly Action myExit;

      public Side(Action enter, Action exit)
      {
        myEnter = enter;
        myExit = exit;
      }

      /// <summary>Holds the side until disposed.</summary>
      public IDisposable Using() => InterruptableUsing();

      /// <summary>Takes the side until Release.</summary>
      public void Acquire() => myEnter();

      public void Release() => myExit();

      /// <summary>Holds the side until disposed.</summary>
      public IDisposable InterruptableUsing()
      {
        myEnter();
        return new Holder(myExit);
      }

      private sealed class Holder : IDisposable
      {
        private Action myExit;

        public Holder(Action exit)
        {
          myExit = exit;
        }

        public void Dispose()
        {
          myExit?.Invoke();
          myExit = null;
        }
      }
    }
  }
}
