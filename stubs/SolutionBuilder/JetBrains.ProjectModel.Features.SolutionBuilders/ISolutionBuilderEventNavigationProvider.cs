// Stand-in for the platform's providers that navigate to a build event of a request.
using JetBrains.Platform.BuildEvents;

namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilderEventNavigationProvider
  {
    /// <summary>False when the provider can't navigate to the event.</summary>
    bool Navigate(SolutionBuilderRequest request, BuildEventReference buildEventReference);
  }
}
