// Stand-in for the platform's grouping events of the shell locks, and whether the main thread's dispatcher may not work
// asynchronously.
using JetBrains.Threading;

namespace JetBrains.Application.Threading
{
  public static class ShellLocksGroupingEventsEx
  {
    extension(IShellLocks locks)
    {
      public GroupingEventHost GroupingEvents => new GroupingEventHost(locks);
    }

    extension(JetDispatcher dispatcher)
    {
      /// <summary>True while asynchronous behaviour is turned off (tests turn it off).</summary>
      public bool IsAsyncBehaviorProhibited => !dispatcher.AsyncBehaviorAllowed.Value;
    }
  }
}
