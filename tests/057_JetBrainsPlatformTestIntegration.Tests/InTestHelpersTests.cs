/*
 * Exercises the helpers that an integration test uses to wait inside the product's process:
 * waiting for a property's value, running queued main-thread work once, and waiting on a task with
 * a timeout. Pump keeps the dispatcher running while the task is pending, for at most twenty
 * seconds, so that continuations needing the main thread can run before the result is read. Each
 * test binds its waits to a lifetime from Lifetime.Using.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.Test.Integration.FrameworkCommon.Helpers;
using JetBrains.Threading;
using NUnit.Framework;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Tests
{
  /// <summary>The waits that an integration test runs in the product's process.</summary>
  [TestFixture]
  public class InTestHelpersTests
  {
    private static T Pump<T>(Task<T> task)
    {
      // GetResult then rethrows a failure as its own exception rather than wrapped in an
      // AggregateException.
      JetDispatcher.Run(() => !task.IsCompleted, TimeSpan.FromSeconds(20));
      return task.GetAwaiter().GetResult();
    }

    [Test]
    public void WaitingForAPropertyGivesTheFirstNewValueThePredicateTakes()
    {
      Lifetime.Using(lifetime =>
      {
        var threading = new ShellThreading();
        var property = new Property<int>(lifetime, "Counter");
        // The wait is set up before any change. The expected 2 shows that it takes the first new
        // value the predicate accepts, skipping 1 and ignoring the later 3.
        var wait = property.WaitForValueAsync(lifetime, threading, TimeSpan.FromSeconds(10), value => Task.FromResult(value > 1));
        property.Value = 1;
        property.Value = 2;
        property.Value = 3;
        Assert.That(Pump(wait), Is.EqualTo(2));

        // The predicate never holds and the timeout is 100 ms, so only the timeout failure can end
        // this wait; its message names the wait and the property, Counter.
        var never = property.WaitForValueAsync(lifetime, threading, TimeSpan.FromMilliseconds(100), value => Task.FromResult(false), Scheduling.FreeThreaded);
        property.Value = 4;
        Assert.That(() => Pump(never), Throws.InvalidOperationException.With.Message.Contains("WaitForValueAsync Counter"));
      });
    }

    [Test]
    public void ProcessingTheDispatcherOnceRunsWhatIsQueuedOnTheMainThread()
    {
      Lifetime.Using(lifetime =>
      {
        var threading = new ShellThreading();
        var ran = 0;
        // The count is read in a continuation after the single pass, and the expected 1 shows that
        // the pass ran the queued action exactly once.
        threading.Queue(lifetime, "queued", () => ran++);
        var task = threading.ProcessDispatcherMessagesOnceAsync(lifetime);
        Assert.That(Pump(task.ContinueWith(_ => ran)), Is.EqualTo(1));
        Assert.That(task.Status, Is.EqualTo(TaskStatus.RanToCompletion));
      });
    }

    [Test]
    public void AWaitWithATimeoutTellsFailureCancellationAndTimeout()
    {
      Lifetime.Using(lifetime =>
      {
        Assert.That(Task.FromResult(5).GetResultWithTimeoutAsync(lifetime, TimeSpan.FromSeconds(1)).Result, Is.EqualTo(5));
        // The failure is wrapped twice. The InvalidOperationException names the operation, Build,
        // and the original ArgumentException sits two inner levels down.
        Assert.That(() => Task.FromException<int>(new ArgumentException("bad")).GetResultWithTimeoutAsync(lifetime, TimeSpan.FromSeconds(1), "Build").GetAwaiter().GetResult(),
          Throws.InvalidOperationException.With.Message.EqualTo("Build has failed.").And.InnerException.InnerException.TypeOf<ArgumentException>());
        Assert.That(() => Task.FromCanceled(new CancellationToken(true)).RunWithTimeoutAsync(lifetime, TimeSpan.FromSeconds(1)).GetAwaiter().GetResult(),
          Throws.InvalidOperationException.With.Message.EqualTo("The task has been canceled."));

        // A task that never completes, so only the timeouts can end the waits below.
        var pending = new TaskCompletionSource<int>().Task;
        Assert.That(() => pending.GetResultWithTimeoutAsync(lifetime, TimeSpan.FromMilliseconds(50)).GetAwaiter().GetResult(),
          Throws.InvalidOperationException.With.Message.Contains("has expired while waiting for the task"));
        // With OnWaitTimeout.Ignore, the expiry yields false instead of throwing.
        Assert.That(pending.RunWithTimeoutAsync(lifetime, TimeSpan.FromMilliseconds(50), OnWaitTimeout.Ignore).Result, Is.False);
      });
    }
  }
}
