// Stand-in for the platform's grouping events that may be fired from any thread.
using System;
using JetBrains.Lifetimes;
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public static class FreeThreadedGroupingEvent
  {
    /// <summary>An event whose action runs on the dispatcher's thread, once for the firings within the interval.</summary>
    public static GroupingEvent FromDispatcher(Lifetime lifetime, string name, JetDispatcher dispatcher, TimeSpan interval, Action action) =>
      new GroupingEvent(lifetime, dispatcher, name, interval, action);
  }
}
