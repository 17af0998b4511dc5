/*
 * Waits asynchronously until a property takes a value that an async predicate accepts, or fails
 * once the timeout passes. Each change carrying a new value starts the predicate on the given
 * scheduler under a nested lifetime. The first accepted value completes a lifetime-bound task
 * source and terminates that lifetime, which ends the subscription.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Concurrency.Threading.Tasks;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Helpers
{
  public static class InTestPropertyEx
  {
    public static async Task<T> WaitForValueAsync<T>([NotNull] this IProperty<T> property,
                                                     [NotNull] Lifetime lifetime, [NotNull] IThreading threading, TimeSpan timeout,
                                                     [NotNull] Func<T, Task<bool>> predicate,
                                                     Scheduling scheduling = Scheduling.MainThreadDispatcher)
    {
      if (property == null) throw new ArgumentNullException("property");
      if (threading == null) throw new ArgumentNullException("threading");
      if (predicate == null) throw new ArgumentNullException("predicate");

      // The nested lifetime owns the subscription, the scheduled predicate runs and the task
      // source, so one Terminate call stops everything this method started.
      LifetimeDefinition lifetimeDefinition = Lifetime.Define(lifetime, "PropertyChangeSubscriptionLifetime");
      var taskSource = new LifetimedTaskCompletionSource<T>(lifetimeDefinition.Lifetime);
      property.Change.Advise_HasNew(lifetimeDefinition.Lifetime, args =>
      {
        threading.Tasks.StartNew(lifetimeDefinition.Lifetime, scheduling, async () =>
        {
          bool shouldFinishWaiting = await predicate.Invoke(args.New);
          if (shouldFinishWaiting)
          {
            //Handles the case when the property changed multiple times before the predicate completes.
            //We will get the TrySetResult call for each of the value changes.
            taskSource.TrySetResult(args.New);
            lifetimeDefinition.Terminate();
          }
        });
      });

      try
      {
        // A failed, canceled or timed-out wait surfaces as InvalidOperationException from
        // GetResultWithTimeoutAsync, with the property id in the message.
        T result = await taskSource.Task.GetResultWithTimeoutAsync(lifetime, timeout,
          string.Format("WaitForValueAsync {0}", property.Id));
        return result;
      }
      finally
      {
        // Runs on success, timeout and error alike, so the subscription never outlives the wait.
        lifetimeDefinition.Terminate();
      }
    }
  }
}
