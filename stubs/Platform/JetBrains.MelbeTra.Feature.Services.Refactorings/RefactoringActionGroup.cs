// Stand-in for the refactoring engine's groups of the refactorings' actions (the engine is not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.Refactorings
{
  public enum RefactoringActionGroup
  {
    Blessed,
    Misc
  }
}
