// Stand-in for the platform's navigation to a build event: the solution's navigation providers of build events are asked
// in turn, with the event's request and its reference in the request's log, until one goes there.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  [SolutionComponent]
  public class SolutionBuilderEventNavigationService : ISolutionBuilderEventNavigationService
  {
    private readonly IEnumerable<ISolutionBuilderEventNavigationProvider> myProviders;

    public SolutionBuilderEventNavigationService(IEnumerable<ISolutionBuilderEventNavigationProvider> providers) => myProviders = providers;

    public bool Navigate(ISolutionBuilderEvent builderEvent) =>
      builderEvent is SolutionBuilderEvent solutionBuilderEvent &&
      myProviders.Any(provider => provider.Navigate(solutionBuilderEvent.Request, solutionBuilderEvent.Reference));
  }
}
