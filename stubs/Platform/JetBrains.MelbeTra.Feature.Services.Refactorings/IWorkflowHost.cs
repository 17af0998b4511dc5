// Stand-in for the refactoring engine's host of a workflow's run (the engine is not rebuilt): what shows the workflow's
// pages and messages and gives the executers of its tasks.
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IWorkflowHost : System.IDisposable
  {
    void Initialize(WorkflowExecuter executer);

    ITaskExecutor CreateTaskExecutor(string taskName);

    IRefactoringPage CreateConflictsPage(WorkflowExecuter executer, ConflictSearchResult conflicts);

    ITaskExecutor CreateFinalizeTaskExecuter();

    void ShowMessage(string text, string title);

    void DisposePage(IRefactoringPage page);

    /// <summary>Shows the page; false when the host cannot.</summary>
    bool ShowPage(IRefactoringPage page, bool hasBack);
  }
}
