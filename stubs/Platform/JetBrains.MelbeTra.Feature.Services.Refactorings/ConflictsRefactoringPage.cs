// Stand-in for the refactoring engine's page of the conflicts that a refactoring has with the code (the engine is not
// rebuilt): the conflicts, for the lifetime of the run; going on from it goes to the end.
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public class ConflictsRefactoringPage : IRefactoringPage
  {
    public ConflictsRefactoringPage(IEnumerable<IConflict> conflicts, Lifetime lifetime)
    {
      Conflicts = conflicts;
      Lifetime = lifetime;
    }

    public IEnumerable<IConflict> Conflicts { get; }

    public Lifetime Lifetime { get; }

    public string Title => "Conflicts were found";

    public string Description => "The refactoring has conflicts with the existing code.";

    public bool Initialize(IProgressIndicator progressIndicator) => true;

    public bool RefreshContents(IProgressIndicator progressIndicator) => true;

    public IRefactoringPage Commit(IProgressIndicator progressIndicator) => null;
  }
}
