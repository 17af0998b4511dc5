// Stand-in for the platform's making of a grouping event whose wait later firings don't put off, on the shell locks'
// main thread (the stand-in factory's events all are).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Threading.GroupingEvents
{
  public static class GroupingEventFactoryCreateEx
  {
    public static IGroupingEvent Create(this IGroupingEventFactory factory, Lifetime lifetime, string name, TimeSpan interval,
      GroupingEventProlongation prolongation, ThreadingPolicy policy, Action action) =>
      factory.CreateEvent(lifetime, name, interval, action);
  }
}
