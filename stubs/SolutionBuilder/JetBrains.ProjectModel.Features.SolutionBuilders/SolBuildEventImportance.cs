// Stand-in for the platform's importance of a build event; the lower, the more important.
namespace JetBrains.ProjectModel.Features.SolutionBuilders
{
  public enum SolBuildEventImportance
  {
    High,
    Normal,
    Low
  }
}
