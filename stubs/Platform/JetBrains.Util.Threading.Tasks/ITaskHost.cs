// Stand-in for the platform's host of background tasks: actions queued for a lifetime run off the caller's thread,
// one after another in the order queued, unless the lifetime has ended by then.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Util.Threading.Tasks
{
  public interface ITaskHost
  {
    void Queue(Lifetime lifetime, Action action, TaskPriority priority);
  }
}
