/*
 * Runs one refactoring task under a progress indicator and then shuts itself down. The constructor
 * ties the state property, the progress indicator and a closing action to one lifetime definition,
 * so ending that lifetime disposes them and sets State to Finished. ExecuteTask moves State from
 * Unstarted to Running and hands the work to UITaskExecutorRun. It always ends the lifetime
 * afterwards, so each executor serves a single call.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings
{
  public class RefactoringsTaskExecutor : ITaskExecutor
  {
    [NotNull]
    private readonly Func<Lifetime, IProgressIndicatorModel, IntPtr> myFuncAttachUi;
    private readonly TaskThreadAffinity myThreading;
    
    /// <summary>
    /// Parented to the eternal lifetime, so only Dispose ends it and releases everything added to
    /// it.
    /// </summary>
    public readonly ObsoleteLifetimeAndDefinitionAtTheSameTime DisposablesGlobal = JetBrains.DataFlow.Lifetimes.Define(EternalLifetime.Instance);

    public readonly IProperty<TaskHelperExecutionState> State = new Property<TaskHelperExecutionState>("TaskHelperExecutionState", TaskHelperExecutionState.Unstarted)
      .EnsureThisThread();

    public readonly ProgressIndicator ProgressIndicator;

    public RefactoringsTaskExecutor(TaskThreadAffinity threading,
      Func<Lifetime, IProgressIndicatorModel, IntPtr> funcAttachUi)
    {
      myThreading = threading;
      myFuncAttachUi = funcAttachUi;
      ProgressIndicator = new ProgressIndicator(DisposablesGlobal);
      DisposablesGlobal.Add(State);
      DisposablesGlobal.Add(ProgressIndicator);
      // Runs when the lifetime is terminated, so State reads Finished even if the task threw.
      DisposablesGlobal.AddAction(() => { State.Value = TaskHelperExecutionState.Finished; });
    }

    public void Dispose()
    {
      DisposablesGlobal.Terminate();
    }

    bool ITaskExecutor.ExecuteTask(string name, TaskCancelable cancelable, Action<IProgressIndicator> task)
    {
      // Any state other than Unstarted, including Running during a nested call, refuses a second
      // run.
      if (State.Value != TaskHelperExecutionState.Unstarted)
        throw new InvalidOperationException($"Cannot start a task on this task executor because it has already been used up.");

      try
      {
        State.Value = TaskHelperExecutionState.Running;
        return UITaskExecutorRun.Run(myThreading, task, myFuncAttachUi, ProgressIndicator,
          Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow(),
          Shell.Instance.GetComponent<IThreading>(), Shell.Instance.GetComponent<WorkerThreadShop>(), false);
      }
      finally
      {
        // In a finally block, so the executor is used up on success, cancellation or exception
        // alike.
        Dispose();
      }
    }

    public enum TaskHelperExecutionState
    {
      Unstarted,
      Running,
      Finished,
    }
  }
}
