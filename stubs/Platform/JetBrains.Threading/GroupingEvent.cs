// Stand-in for the platform's grouping event: incoming firings close together run the action once (and fire Outgoing),
// the interval after the first of them, on the threading's main thread, while the lifetime lives, unless they are
// cancelled before.
using System;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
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
    private readonly Action<Action> mySchedule;
    private bool myPending;
    private int myGeneration;

    public GroupingEvent(Lifetime lifetime, IThreading threading, string name, TimeSpan interval, Action action)
    {
      myLifetime = lifetime;
      myThreading = threading;
      myName = name;
      myInterval = interval;
      myAction = action;
      mySchedule = run => myThreading.QueueAt(myLifetime, myName, myInterval, () => myThreading.ExecuteOrQueue(myLifetime, myName, run));
      Incoming.Advise(lifetime, FireIncomingDontProlongate);
    }

    /// <summary>An event of the shell locks: the action, then Outgoing, run on their main thread the interval after the
    /// first incoming firing; under the reentrancy guard when the event is guarded or is one for guarded commands.</summary>
    public GroupingEvent(Lifetime lifetime, IShellLocks locks, string name, TimeSpan interval, Rgc contract, Action action)
    {
      myLifetime = lifetime;
      myName = name;
      myInterval = interval;
      myAction = action ?? (() => { });
      mySchedule = run => System.Threading.Tasks.Task.Delay(interval).ContinueWith(_ => locks.ExecuteOrQueue(lifetime, name, () =>
      {
        if (contract == Rgc.Guarded || contract == Rgc.ForGuardedCommands)
          locks.ReentrancyGuard.ExecuteOrQueue(name, run);
        else
          run();
      }));
      Incoming.Advise(lifetime, FireIncomingDontProlongate);
    }

    /// <summary>An event of the dispatcher: the action, then Outgoing, run on its thread the interval after the first
    /// incoming firing, from whichever thread it came.</summary>
    public GroupingEvent(Lifetime lifetime, JetDispatcher dispatcher, string name, TimeSpan interval, Action action)
    {
      myLifetime = lifetime;
      myName = name;
      myInterval = interval;
      myAction = action;
      mySchedule = run => System.Threading.Tasks.Task.Delay(interval).ContinueWith(_ => dispatcher.BeginInvoke(lifetime, name, run));
      Incoming.Advise(lifetime, FireIncomingDontProlongate);
    }

    /// <summary>Firing it fires the event.</summary>
    public TimeSpan Interval => myInterval;

    public SimpleSignal Incoming { get; } = new SimpleSignal("GroupingEvent.Incoming");

    /// <summary>Fired once for each group of incoming firings, after the action.</summary>
    public SimpleSignal Outgoing { get; } = new SimpleSignal("GroupingEvent.Outgoing");

    /// <summary>Firing it is FireIncomingDontProlongate.</summary>
    public SimpleSignal IncomingDontProlongate
    {
      get
      {
        lock (myLock)
        {
          if (myIncomingDontProlongate == null)
          {
            myIncomingDontProlongate = new SimpleSignal("GroupingEvent.IncomingDontProlongate");
            myIncomingDontProlongate.Advise(myLifetime, FireIncomingDontProlongate);
          }
          return myIncomingDontProlongate;
        }
      }
    }

    private SimpleSignal myIncomingDontProlongate;

    /// <summary>Drops the firings not yet handled: the action doesn't run for them.</summary>
    public void CancelIncoming()
    {
      lock (myLock)
      {
        myPending = false;
        myGeneration++;
      }
    }

    /// <summary>As FireIncomingDontProlongate.</summary>
    public void FireIncoming() => FireIncomingDontProlongate();

    /// <summary>Runs the action once the interval has passed since the first firing not yet handled; later firings
    /// within it do not put it off.</summary>
    public void FireIncomingDontProlongate()
    {
      int generation;
      lock (myLock)
      {
        if (myPending) return;
        myPending = true;
        generation = myGeneration;
      }
      mySchedule(() =>
      {
        lock (myLock)
        {
          if (generation != myGeneration)
            return;
          myPending = false;
        }
        myAction();
        Outgoing.Fire();
      });
    }
  }
}
