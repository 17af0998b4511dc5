/*
 * Lets queued main-thread dispatcher work run by repeatedly yielding to the dispatcher at high
 * priority, then yields once more so idle tasks can finish too.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Threading;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Helpers
{
  public static class MessagePumpAsyncHelper
  {
    public async static Task ProcessDispatcherMessagesOnceAsync([NotNull] this IThreading threading, [NotNull] Lifetime lifetime,
                                                               TimeSpan? maybeTimeout = null)
    {
      // Each run yields to the main thread dispatcher at high priority and always reports false.
      Func<Task<bool>> action = async () =>
      {
        await threading.Tasks.YieldTo(lifetime, Scheduling.MainThreadDispatcher, TaskPriority.High);
        return false;
      };

      // With no timeout given, the limit is 60 seconds.
      await action.While(maybeTimeout ?? TimeSpan.FromSeconds(60));

      //We want to make sure that the Idle tasks are completed.
      await threading.Tasks.Yield(lifetime);
    }
  }
}
