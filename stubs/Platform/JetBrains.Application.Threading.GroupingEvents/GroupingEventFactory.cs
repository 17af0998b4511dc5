// Stand-in for the platform's factory of grouping events on the shell locks' main thread: an event runs its action once
// the interval after the first of a group of firings, while its lifetime lasts.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Application.Threading.GroupingEvents
{
  [ShellComponent]
  public class GroupingEventFactory : IGroupingEventFactory
  {
    private readonly IShellLocks myLocks;

    public GroupingEventFactory(IShellLocks locks)
    {
      myLocks = locks;
    }

    public IGroupingEvent CreateEvent(Lifetime lifetime, string name, TimeSpan interval, Action action) =>
      new Event(new GroupingEvent(lifetime, myLocks, name, interval, Rgc.Unguarded, action));

    private sealed class Event : IGroupingEvent
    {
      private readonly GroupingEvent myEvent;

      public Event(GroupingEvent @event)
      {
        myEvent = @event;
      }

      public void Fire() => myEvent.FireIncoming();
    }
  }
}
