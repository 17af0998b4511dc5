// Stand-in for the platform's grouping events of a threading service: its makers of grouping events, one for each
// thread contract.
using System.Runtime.CompilerServices;
using JetBrains.Application.Threading;

namespace JetBrains.Threading
{
  public static class ThreadingGroupingEventsEx
  {
    private static readonly ConditionalWeakTable<IThreading, GroupingEventHosts> ourHosts = new ConditionalWeakTable<IThreading, GroupingEventHosts>();

    extension(IThreading threading)
    {
      public GroupingEventHosts GroupingEvents => ourHosts.GetValue(threading, owner => new GroupingEventHosts(owner));
    }
  }
}
