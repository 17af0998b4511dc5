// Stand-in for the platform's record of one change of a project.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Reasons
{
  public class ProjectChangingInfo
  {
    public ProjectChangingInfo(ProjectChangingType changingType, ProjectChangeReason projectInfo)
    {
      ChangingType = changingType;
      ProjectInfo = projectInfo;
    }

    public ProjectChangingType ChangingType { get; }

    public ProjectChangeReason ProjectInfo { get; }
  }
}
