// Stand-in for the platform's lifetime whose ending waits for the code that runs within it: code runs only while the
// lifetime is alive, and the lifetime ends only after the code that is running returns.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Threading
{
  public sealed class SynchronizedLifetime
  {
    private readonly object myLock = new object();
    private readonly Lifetime myLifetime;
    private bool myTerminated;

    /// <summary>From which threads the lifetime may end; the stand-in lets it end from any.</summary>
    public enum TerminationThreadAffinity
    {
      AnyThread,
      Any = AnyThread,
      MainThread
    }

    public SynchronizedLifetime(Lifetime lifetime, TerminationThreadAffinity affinity) : this(lifetime)
    {
    }

    public SynchronizedLifetime(Lifetime lifetime)
    {
      myLifetime = lifetime;
      lifetime.OnTermination(() =>
      {
        lock (myLock)
          myTerminated = true;
      });
    }

    public Lifetime Lifetime => myLifetime;

    public bool IsTerminated
    {
      get
      {
        lock (myLock)
          return myTerminated;
      }
    }

    public static implicit operator Lifetime(SynchronizedLifetime lifetime) => lifetime.myLifetime;

    /// <summary>Runs the action unless the lifetime has ended, and tells whether it ran; the lifetime's end waits for it.</summary>
    public bool ExecuteIfNotTerminated(Action action)
    {
      lock (myLock)
      {
        if (myTerminated)
          return false;
        action();
        return true;
      }
    }

    /// <summary>What the function gives unless the lifetime has ended (then the default); the lifetime's end waits for it.</summary>
    public T ExecuteIfNotTerminated<T>(Func<T> function)
    {
      lock (myLock)
        return myTerminated ? default(T) : function();
    }
  }
}
