// Stand-in for the refactoring engine's factory of the inline resource's page, which the IDE's UI implements.
using JetBrains.MelbeTra.Feature.Services.Refactorings;

namespace JetBrains.MelbeTra.Refactorings.Xaml.InlineResource
{
  public abstract class InlineResourceViewFactory
  {
    public abstract IRefactoringPage CreateView(InlineResourceDrivenWorkflow inlineResourceDrivenWorkflow);
  }
}
