// Stand-in for the platform's timer that calls its action on a pool thread at each interval while it is started, and
// stops for good when its lifetime ends.
using System;
using System.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Concurrency.Timer
{
  public sealed class ThreadPoolTimer
  {
    private readonly System.Threading.Timer myTimer;
    private readonly Lifetime myLifetime;
    private readonly bool myOneShot;

    /// <summary>A one-shot timer calls the action once after each start.</summary>
    public ThreadPoolTimer(Lifetime lifetime, Action action, bool oneShot)
    {
      myLifetime = lifetime;
      myOneShot = oneShot;
      myTimer = new System.Threading.Timer(_ =>
      {
        if (myLifetime.IsAlive)
          action();
      });
      lifetime.OnTermination(() => myTimer.Dispose());
    }

    public void Start(TimeSpan interval)
    {
      if (myLifetime.IsAlive)
        myTimer.Change(interval, myOneShot ? Timeout.InfiniteTimeSpan : interval);
    }

    public void Stop()
    {
      if (myLifetime.IsAlive)
        myTimer.Change(Timeout.Infinite, Timeout.Infinite);
    }
  }
}
