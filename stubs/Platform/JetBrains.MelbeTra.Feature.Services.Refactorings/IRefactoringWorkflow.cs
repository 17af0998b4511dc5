// Stand-in for the refactoring engine's workflow of a refactoring (the engine is not rebuilt), which it runs and hands to
// its pages: its solution, the lifetime of its executer's run and the UI application it runs in.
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
  }
}
