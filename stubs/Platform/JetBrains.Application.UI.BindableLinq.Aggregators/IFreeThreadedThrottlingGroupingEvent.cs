// Stand-in for the platform's grouping event that may be fired from any thread: firings close together run its actions
// once.
using System;

namespace JetBrains.Application.UI.BindableLinq.Aggregators
{
  public interface IFreeThreadedThrottlingGroupingEvent
  {
    /// <summary>Runs the action with the others fired close together.</summary>
    void Fire(Action action);
  }
}
