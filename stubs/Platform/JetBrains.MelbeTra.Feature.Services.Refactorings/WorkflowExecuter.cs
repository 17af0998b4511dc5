// Stand-in for the refactoring engine's executer of a refactoring's workflow (the engine is not rebuilt): the workflow
// and its solution, the lifetime of its run, and the search of the refactoring's conflicts, run again on request. Run
// in a host, it shows the workflow's pages one after the other (each committed gives the next, back goes to the one
// before), then makes the workflow's changes with the host's executer of the last task and closes the host.
using System;
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class WorkflowExecuter : IDisposable
  {
    private readonly Func<ConflictSearchResult> mySearchConflicts;
    private readonly Stack<IRefactoringPage> myPages = new Stack<IRefactoringPage>();
    private bool myDisposed;

    public WorkflowExecuter(IRefactoringWorkflow workflow, Func<ConflictSearchResult> searchConflicts)
    {
      Workflow = workflow;
      mySearchConflicts = searchConflicts;
    }

    public IRefactoringWorkflow Workflow { get; }

    public ISolution Solution => Workflow.Solution;

    public Lifetime Lifetime => Workflow.WorkflowExecuterLifetime;

    /// <summary>The host it runs in; none until it is run in one.</summary>
    public IWorkflowHost Host { get; private set; }

    /// <summary>The page shown now; null before the first and after the last.</summary>
    public IRefactoringPage CurrentPage => myPages.Count > 0 ? myPages.Peek() : null;

    /// <summary>Searches the conflicts again; null when the search found none to show.</summary>
    public ConflictSearchResult RefreshConflicts() => mySearchConflicts?.Invoke();

    /// <summary>Runs the workflow in the host: its first page is shown, or its changes made when it shows none.</summary>
    public static void ExecuteWithCustomHost(IDataContext context, IRefactoringWorkflow workflow, IWorkflowHost host)
    {
      var executer = new WorkflowExecuter(workflow, null) {Host = host};
      host.Initialize(executer);
      var first = workflow.HasUI ? workflow.FirstPendingRefactoringPage : null;
      if (first == null)
        executer.Finish();
      else
        executer.Show(first);
    }

    private void Show(IRefactoringPage page)
    {
      page.Initialize(NullProgressIndicator.Create());
      myPages.Push(page);
      Host.ShowPage(page, myPages.Count > 1);
    }

    /// <summary>Commits the page shown; shows the next page, or makes the changes after the last.</summary>
    public void MoveToNextPage()
    {
      var current = CurrentPage;
      if (myDisposed || current == null)
        return;
      IRefactoringPage next = null;
      if (!Host.CreateTaskExecutor(current.Title).ExecuteTask(current.Title, TaskCancelable.Yes, progress => next = current.Commit(progress)))
        return;
      if (next != null)
        Show(next);
      else
        Finish();
    }

    /// <summary>Goes back to the page before the one shown.</summary>
    public void MoveToPreviousPage()
    {
      if (myDisposed || myPages.Count < 2)
        return;
      Host.DisposePage(myPages.Pop());
      var previous = myPages.Peek();
      previous.RefreshContents(NullProgressIndicator.Create());
      Host.ShowPage(previous, myPages.Count > 1);
    }

    /// <summary>Refreshes the page shown, as the host's window is activated again.</summary>
    public void UpdateOnActivation() => CurrentPage?.RefreshContents(NullProgressIndicator.Create());

    /// <summary>Lets the text controls be edited again once the host is shown (the stand-in locks none).</summary>
    public void UnlockTextControl()
    {
    }

    private void Finish()
    {
      Host.CreateFinalizeTaskExecuter().ExecuteTask("Refactoring", TaskCancelable.No, progress => Workflow.Execute(progress));
      Dispose();
    }

    public void Dispose()
    {
      if (myDisposed)
        return;
      myDisposed = true;
      while (myPages.Count > 0)
        Host?.DisposePage(myPages.Pop());
      Host?.Dispose();
    }
  }
}
