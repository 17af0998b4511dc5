// Stand-in for the platform's kinds of change that make a project need a build.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Reasons
{
  public enum ProjectChangingType
  {
    Modified,
    ReferenceModified,
    Forced
  }
}
