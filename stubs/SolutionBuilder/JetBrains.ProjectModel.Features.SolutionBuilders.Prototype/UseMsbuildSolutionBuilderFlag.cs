// Stand-in for the platform's choice of the solution builder that builds.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype
{
  public enum UseMsbuildSolutionBuilderFlag
  {
    No,
    OnlyIfSupportedBySrc,
    UseVisualStudioSolutionBuilders
  }
}
