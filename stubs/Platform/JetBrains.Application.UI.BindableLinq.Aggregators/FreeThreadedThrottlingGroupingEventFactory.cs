// Stand-in for the platform's factory of grouping events that may be fired from any thread: the stand-ins' events run each
// action at once, under the guard, while the lifetime lasts.
using System;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.Application.UI.BindableLinq.Aggregators
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class FreeThreadedThrottlingGroupingEventFactory : IFreeThreadedThrottlingGroupingEventFactory
  {
    public IFreeThreadedThrottlingGroupingEvent Create(Lifetime lifetime, object guard) => new GroupingEvent(lifetime, guard);

    private sealed class GroupingEvent : IFreeThreadedThrottlingGroupingEvent
    {
      private readonly Lifetime myLifetime;
      private readonly object myGuard;

      public GroupingEvent(Lifetime lifetime, object guard)
      {
        myLifetime = lifetime;
        myGuard = guard ?? new object();
      }

      public void Fire(Action action)
      {
        if (!myLifetime.IsAlive)
          return;
        lock (myGuard)
          action();
      }
    }
  }
}
