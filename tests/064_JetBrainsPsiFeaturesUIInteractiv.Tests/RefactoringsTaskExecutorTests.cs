/*
 * Checks RefactoringsTaskExecutor through its ITaskExecutor interface. A task runs to completion,
 * and the progress callback is called exactly once with a model. Afterwards the executor is
 * Finished and refuses another task. Each test gets a fresh shell with a worker thread shop,
 * started in SetUp and ended in TearDown. The second test checks that a throwing task still leaves
 * the executor Finished and that its exception reaches the caller.
 */
using System;
using System.Threading;
using JetBrains.Application.Components;
using JetBrains.Application.Progress;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Progress;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Resources.Shell;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Tests
{
  /// <summary>The executor that a refactoring's workflow runs its task with, its progress shown.</summary>
  [TestFixture]
  public class RefactoringsTaskExecutorTests
  {
    /// <summary>
    /// Also serves as IMainWindow, with a null primary window.
    /// </summary>
    private sealed class UIApplication : IUIApplication, IMainWindow
    {
      public IShellLocks ShellLocks { get; } = new ShellLocks();

      public System.Windows.Forms.IWin32Window GetPrimaryWindow() => null;
    }

    /// <summary>
    /// Lifetime of the current test's shell, replaced in each SetUp.
    /// </summary>
    private LifetimeDefinition myShell;

    [SetUp]
    public void StartShell()
    {
      myShell = new LifetimeDefinition();
      var application = new UIApplication();
      Shell.Start(new ComponentContainer(myShell.Lifetime, "Shell").Register(application).Register(application.ShellLocks)
        .Register(new WorkerThreadShop()));
    }

    [TearDown]
    public void StopShell() => myShell.Terminate();

    [Test]
    public void TaskRunsOnceWithItsProgressShownThenTheExecutorIsUsedUp()
    {
      var shown = 0;
      // The callback counts how often progress is shown and returns a zero handle.
      var executor = new RefactoringsTaskExecutor(TaskThreadAffinity.BackgroundThread, (lifetime, model) =>
      {
        shown++;
        Assert.That(model, Is.Not.Null);
        return IntPtr.Zero;
      });
      ITaskExecutor taskExecutor = executor;
      var mainThread = Thread.CurrentThread;
      Thread taskThread = null;

      // ExecuteTask returns whether the task completed; the task records its own thread and
      // reports two of two units done.
      var completed = taskExecutor.ExecuteTask("Rename", TaskCancelable.Yes, progress =>
      {
        taskThread = Thread.CurrentThread;
        progress.Start(2);
        progress.Advance(2);
      });

      Assert.That(completed, Is.True);
      Assert.That(shown, Is.EqualTo(1));
      // With BackgroundThread affinity, the task is expected to run on a thread other than the
      // test's.
      Assert.That(taskThread, Is.Not.Null.And.Not.SameAs(mainThread));
      Assert.That(executor.State.Value, Is.EqualTo(RefactoringsTaskExecutor.TaskHelperExecutionState.Finished));
      // A second call on a finished executor throws InvalidOperationException, so each executor
      // runs one task.
      Assert.Throws<InvalidOperationException>(() => taskExecutor.ExecuteTask("Rename", TaskCancelable.Yes, progress => { }));
    }

    [Test]
    public void FailingTaskStillUsesTheExecutorUp()
    {
      var executor = new RefactoringsTaskExecutor(TaskThreadAffinity.UI, (lifetime, model) => IntPtr.Zero);
      ITaskExecutor taskExecutor = executor;

      // The task's ArgumentException is expected to reach the caller as that same exception type.
      Assert.That(() => taskExecutor.ExecuteTask("Move", TaskCancelable.No, progress => throw new ArgumentException("failed")),
        Throws.ArgumentException);
      Assert.That(executor.State.Value, Is.EqualTo(RefactoringsTaskExecutor.TaskHelperExecutionState.Finished));
    }
  }
}
