// Stand-in for the platform's grouping event: incoming firings close together run the action once, the interval after
// the first of them, on the threading's main thread, while the lifetime lives.
using System;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public sealed class GroupingEvent
  {
    private readonly object myLock = new object();
    private readonly Lifetime myLifetime;
    private readonly IThreading myThreading;
    private readonly string myName;
    private readonly TimeSpan myInterval;
    private readonly Action myAction;
    private bool myPending;

    public GroupingEvent(Lifetime lifetime, IThreading threading, string name, TimeSpan interval, Action action)
    {
      myLifetime = lifetime;
      myThreading = threading;
      myName = name;
      myInterval = interval;
      myAction = action;
    }

    /// <summary>Runs the action once the interval has passed since the first firing not yet handled; later firings
    /// within it do not put it off.</summary>
    public void FireIncomingDontProlongate()
    {
      lock (myLock)
      {
        if (myPending) return;
        myPending = true;
      }
      myThreading.QueueAt(myLifetime, myName, myInterval, () => myThreading.ExecuteOrQueue(myLifetime, myName, () =>
      {
        lock (myLock)
          myPending = false;
        myAction();
      }));
    }
  }
}
