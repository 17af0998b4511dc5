// Stand-in for the platform's factory of grouping events on the application's threading.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public static class GroupingEventThreadingEx
  {
    public static GroupingEvent CreateGroupingEvent(this IThreading threading, Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      new GroupingEvent(lifetime, threading, name, interval, action);

    /// <summary>An event that runs no action of its own: only its Outgoing fires.</summary>
    public static GroupingEvent CreateGroupingEvent(this IThreading threading, Lifetime lifetime, string name, TimeSpan interval) =>
      new GroupingEvent(lifetime, threading, name, interval, () => { });
  }
}
