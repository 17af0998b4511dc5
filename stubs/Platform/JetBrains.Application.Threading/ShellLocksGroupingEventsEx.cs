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
      /// <summary>True while asynchronous behaviour is turned off (tests turn it off); setting it turns it off or on.</summary>
      public bool IsAsyncBehaviorProhibited
      {
        get => !dispatcher.AsyncBehaviorAllowed.Value;
        set => dispatcher.AsyncBehaviorAllowed.Value = !value;
      }

      /// <summary>Whether asynchronous behaviour is allowed, as a property to follow and set.</summary>
      public JetBrains.DataFlow.IProperty<bool> IsAsyncBehaviorAllowed => dispatcher.AsyncBehaviorAllowed;
    }
  }
}
