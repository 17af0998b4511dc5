// Stand-in for the refactoring engine's provider of the extract style's page, which the IDE's UI implements.
using JetBrains.MelbeTra.Feature.Services.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractStyle
{
  public abstract class ExtractStyleViewProvider
  {
    public abstract IRefactoringPage CreateView(ExtractStyleDrivenWorkflow workflow);
  }
}
