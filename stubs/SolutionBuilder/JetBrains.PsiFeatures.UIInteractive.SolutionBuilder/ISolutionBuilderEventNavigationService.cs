// Stand-in for the platform's navigation to a build event: it goes to the place that the event names.
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  public interface ISolutionBuilderEventNavigationService
  {
    /// <summary>False when it can't go to the event's place.</summary>
    bool Navigate(ISolutionBuilderEvent builderEvent);
  }
}
