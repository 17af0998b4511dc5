// Stand-in for the refactoring engine's workflow of a refactoring (the engine is not rebuilt), which it runs and hands to
// its pages: its solution, the lifetime of its executer's run and the UI application it runs in, its first page, and the
// making of its changes.
using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IRefactoringWorkflow
  {
    /// <summary>Lasts while the workflow's executer runs it.</summary>
    Lifetime WorkflowExecuterLifetime { get; }

    /// <summary>The UI application the workflow runs in.</summary>
    IUIApplication Environment { get; }

    /// <summary>The solution it refactors.</summary>
    ISolution Solution { get; }

    /// <summary>Whether it shows pages to the user.</summary>
    bool HasUI { get; }

    /// <summary>Whether it may change many documents.</summary>
    bool MightModifyManyDocuments { get; }

    /// <summary>The first page it shows; null when it shows none.</summary>
    IRefactoringPage FirstPendingRefactoringPage { get; }

    /// <summary>Makes the refactoring's changes; false when it did not.</summary>
    bool Execute(JetBrains.Application.Progress.IProgressIndicator progressIndicator);
  }
}
