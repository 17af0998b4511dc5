// Stand-in for the refactorings engine's page of a refactoring's wizard (an engine, not rebuilt): its title and
// description, made ready and refreshed, and committed into the refactoring's data, which gives the next page (none at
// the end).
using JetBrains.Application.Progress;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public interface IRefactoringPage
  {
    string Title { get; }
    string Description { get; }
    bool Initialize(IProgressIndicator progressIndicator);
    bool RefreshContents(IProgressIndicator progressIndicator);
    IRefactoringPage Commit(IProgressIndicator progressIndicator);
  }
}
