// Stand-in for the platform's reason of a project's change: the project and what changed.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Reasons
{
  public class ProjectChangeReason
  {
    public ProjectChangeReason(IProject project, string comment)
    {
      Project = project;
      Comment = comment;
    }

    public IProject Project { get; }

    public string Comment { get; }
  }
}
