// Stand-in for the refactoring engine's provider of the extract resource's page, which the IDE's UI implements.
using JetBrains.MelbeTra.Feature.Services.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Xaml.ExtractResource
{
  public abstract class ExtractResourceViewProvider
  {
    public abstract IRefactoringPage CreateView(ExtractResourceDrivenWorkflow workflow);
  }
}
