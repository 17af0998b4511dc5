// Stand-in for the platform's event of a project's build in a request, as continuous testing's indicator counts it.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public interface ISolutionBuilderEvent
  {
    /// <summary>Whether the event names a place to go to.</summary>
    bool CanNavigate { get; }
  }
}
