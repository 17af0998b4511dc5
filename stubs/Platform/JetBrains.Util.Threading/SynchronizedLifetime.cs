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

    public SynchronizedLifetime(Lifetime lifetime)
    {
      myLifetime = lifetime;
      lifetime.OnTermination(() =>
      {
        lock (myLock)
          myTerminated = true;
      });
    }

    public static implicit operator Lifetime(SynchronizedLifetime lifetime) => lifetime.myLifetime;

    /// <summary>Runs the action unless the lifetime has ended; the lifetime's end waits for it.</summary>
    public void ExecuteIfNotTerminated(Action action)
    {
      lock (myLock)
      {
        if (!myTerminated)
          action();
      }
    }
  }
}
