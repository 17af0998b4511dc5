// Stand-in for the protocol framework's scheduler: where the protocol's messages are handled.
using System;

namespace JetBrains.Collections.Viewable
{
  public interface IScheduler
  {
    void Queue(Action action);

    /// <summary>Whether the current thread is the scheduler's.</summary>
    bool IsActive { get; }

    bool OutOfOrderExecution { get; }
  }
}
