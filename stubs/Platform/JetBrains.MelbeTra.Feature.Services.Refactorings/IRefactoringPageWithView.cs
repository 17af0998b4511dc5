// Stand-in for the refactoring engine's page of a refactoring's wizard that shows a view of its own (the engine is not
// rebuilt): the view, whether the user may go on, and whether the page is skipped.
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IRefactoringPageWithView : IRefactoringPage
  {
    IProperty<bool> ContinueEnabled { get; }

    EitherControl View { get; }

    bool DoNotShow { get; }
  }
}
