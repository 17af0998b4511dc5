// Stand-in for the platform's kinds of a build session's events.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public enum SolBuildEventKind
  {
    Error,
    Warning,
    Output,
    Status,
    Console,
    Information
  }
}
