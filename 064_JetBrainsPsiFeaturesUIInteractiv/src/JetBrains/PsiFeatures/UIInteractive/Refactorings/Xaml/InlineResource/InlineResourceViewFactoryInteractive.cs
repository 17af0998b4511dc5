/*
 * A shell component that overrides InlineResourceViewFactory so the inline-resource workflow gets
 * the interactive WPF options page, built fresh for each workflow.
 */
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Refactorings.Xaml.InlineResource;
using JetBrains.MelbeTra.Refactorings.Xaml.InlineResource.UI;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.Xaml.InlineResource
{
  [ShellComponent]
  public class InlineResourceViewFactoryInteractive : InlineResourceViewFactory
  {
    public override IRefactoringPage CreateView(InlineResourceDrivenWorkflow inlineResourceDrivenWorkflow)
    {
      return new InlineResourceView(inlineResourceDrivenWorkflow);
    }
  }
}
