// Stand-in for the platform's factory of grouping events that may be fired from any thread.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.BindableLinq.Aggregators
{
  public interface IFreeThreadedThrottlingGroupingEventFactory
  {
    /// <summary>An event whose actions run under the lock's guard (the lock taken while they run), while the lifetime
    /// lasts.</summary>
    IFreeThreadedThrottlingGroupingEvent Create(Lifetime lifetime, object guard);
  }
}
