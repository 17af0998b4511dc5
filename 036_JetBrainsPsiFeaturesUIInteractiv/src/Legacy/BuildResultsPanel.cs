/*
 * Legacy find-results panel for build results; at construction it passes everything to the base
 * panel and only sets the descriptor's title to the build-results text resource.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.Core.Presentation;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy
{
  internal class BuildResultsPanel : FindResultsPanelLegacy
  {
    public BuildResultsPanel(
      Lifetime lifetime,
      OccurrenceBrowserDescriptor descriptor,
      IUIApplication environment
    ) : base(lifetime, descriptor, environment)
    {
      descriptor.Title.SetValue(Resources.Strings.SearchBuildResults_Text);
    }
  }
}
