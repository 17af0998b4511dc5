// Stand-in for the platform's maker of grouping events on the shell locks' main thread.
using System;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.Threading
{
  public sealed class GroupingEventHost
  {
    private readonly IShellLocks myLocks;

    private readonly IThreading myThreading;

    public GroupingEventHost(IShellLocks locks) => myLocks = locks;

    /// <summary>A maker of events on the threading's main thread (the shell locks' when it is theirs).</summary>
    public GroupingEventHost(IThreading threading)
    {
      myThreading = threading;
      myLocks = threading as IShellLocks;
    }

    /// <summary>An event, not guarded, that runs the action (when there is one) and fires Outgoing the interval after the
    /// first of a group of incoming firings, while the lifetime lives; the name is for reading only.</summary>
    public GroupingEvent CreateEvent(Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      myLocks != null
        ? new GroupingEvent(lifetime, myLocks, name, interval, Rgc.Unguarded, action)
        : new GroupingEvent(lifetime, myThreading, name, interval, action);

    /// <summary>An event that runs the action (when there is one) and fires Outgoing the interval after the first of a
    /// group of incoming firings, while the lifetime lives; the name is for reading only.</summary>
    public GroupingEvent CreateEvent(Lifetime lifetime, string name, TimeSpan interval, Rgc contract, Action action = null) =>
      new GroupingEvent(lifetime, myLocks, name, interval, contract, action);

    /// <summary>The maker of events under the thread contract (a guarded one runs under the reentrancy guard).</summary>
    public ContractHost this[Rgc contract] => new ContractHost(this, contract);

    /// <summary>A maker of events under a thread contract.</summary>
    public sealed class ContractHost
    {
      private readonly GroupingEventHost myHost;
      private readonly Rgc myContract;

      public ContractHost(GroupingEventHost host, Rgc contract)
      {
        myHost = host;
        myContract = contract;
      }

      public GroupingEvent CreateEvent(Lifetime lifetime, string name, TimeSpan interval, Action action) =>
        myHost.CreateEvent(lifetime, name, interval, myContract, action);
    }
  }
}
