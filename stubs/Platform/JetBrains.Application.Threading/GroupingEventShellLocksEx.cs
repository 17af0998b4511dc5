// Stand-in for the platform's factory of grouping events on the shell locks: the action runs on their main thread, under
// the reentrancy guard, the interval after the first of the firings close together.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public static class GroupingEventShellLocksEx
  {
    public static GroupingEvent CreateGroupingEvent(this IShellLocks locks, Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      new GroupingEvent(lifetime, locks, name, interval, Rgc.Guarded, action);
  }
}
