// Stand-in for the platform's lock of readers and writers: a reader or the writer holds its side while it uses it; each
// side tells whether the calling thread may read or write under the lock.
using System;

namespace JetBrains.Util.Concurrency
{
  public class ReadWriteLock
  {
    private readonly System.Threading.ReaderWriterLockSlim myLock =
      new System.Threading.ReaderWriterLockSlim(System.Threading.LockRecursionPolicy.SupportsRecursion);

    public ReadWriteLock()
    {
      ReadLock = new Side(myLock.EnterReadLock, myLock.ExitReadLock, () => myLock.TryEnterReadLock(0), HoldsRead, () => myLock.IsWriteLockHeld);
      WriteLock = new Side(myLock.EnterWriteLock, myLock.ExitWriteLock, () => myLock.TryEnterWriteLock(0), HoldsRead, () => myLock.IsWriteLockHeld);
    }

    public Side ReadLock { get; }

    public Side WriteLock { get; }

    private bool HoldsRead() => myLock.IsReadLockHeld || myLock.IsUpgradeableReadLockHeld || myLock.IsWriteLockHeld;

    /// <summary>One side of the lock.</summary>
    public sealed class Side : ISync
    {
      private readonly Action myEnter;
      private readonly Action myExit;
      private readonly Func<bool> myTryEnter;
      private readonly Func<bool> myHoldsRead;
      private readonly Func<bool> myHoldsWrite;

      /// <summary>A side that tells nothing of who holds it (the checks pass).</summary>
      public Side(Action enter, Action exit) : this(enter, exit, () =>
      {
        enter();
        return true;
      }, () => true, () => true)
      {
      }

      public Side(Action enter, Action exit, Func<bool> tryEnter, Func<bool> holdsRead, Func<bool> holdsWrite)
      {
        myEnter = enter;
        myExit = exit;
        myTryEnter = tryEnter;
        myHoldsRead = holdsRead;
        myHoldsWrite = holdsWrite;
      }

      public bool TryEnter() => myTryEnter();

      public void Exit() => myExit();

      public void AssertReadAccess()
      {
        if (!myHoldsRead())
          throw new InvalidOperationException("The lock is not held for reading.");
      }

      public void AssertWriteAccess()
      {
        if (!myHoldsWrite())
          throw new InvalidOperationException("The lock is not held for writing.");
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
