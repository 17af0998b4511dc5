// Stand-in for the platform's choice of when the build results show.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  public enum ShowBuildResultsMode
  {
    Default,
    Always,
    Errors,
    Never
  }
}
