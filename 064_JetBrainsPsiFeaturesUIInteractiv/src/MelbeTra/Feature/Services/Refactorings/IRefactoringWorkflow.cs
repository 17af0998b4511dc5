using JetBrains.Application.UI.Components;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  /// <summary>
  /// A refactoring's workflow, which the refactoring engine (not in this repository) runs and hands to its pages:
  /// what the pages of this part use of it.
  /// </summary>
  public interface IRefactoringWorkflow
  {
    /// <summary>Lasts while the workflow's executer runs it.</summary>
    Lifetime WorkflowExecuterLifetime { get; }

    /// <summary>The UI application the workflow runs in.</summary>
    IUIApplication Environment { get; }
  }
}
