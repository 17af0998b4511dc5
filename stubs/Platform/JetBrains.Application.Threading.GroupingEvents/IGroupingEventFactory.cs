// Stand-in for the platform's factory of grouping events.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading.GroupingEvents
{
  public interface IGroupingEventFactory
  {
    IGroupingEvent CreateEvent(Lifetime lifetime, string name, TimeSpan interval, Action action);
  }
}
