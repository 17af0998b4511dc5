// Stand-in for the refactoring engine's executer of a refactoring's workflow (the engine is not rebuilt): the workflow
// and its solution, the lifetime of its run, and the search of the refactoring's conflicts, run again on request.
using System;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class WorkflowExecuter
  {
    private readonly Func<ConflictSearchResult> mySearchConflicts;

    public WorkflowExecuter(IRefactoringWorkflow workflow, Func<ConflictSearchResult> searchConflicts)
    {
      Workflow = workflow;
      mySearchConflicts = searchConflicts;
    }

    public IRefactoringWorkflow Workflow { get; }

    public ISolution Solution => Workflow.Solution;

    public Lifetime Lifetime => Workflow.WorkflowExecuterLifetime;

    /// <summary>Searches the conflicts again; null when the search found none to show.</summary>
    public ConflictSearchResult RefreshConflicts() => mySearchConflicts();
  }
}
