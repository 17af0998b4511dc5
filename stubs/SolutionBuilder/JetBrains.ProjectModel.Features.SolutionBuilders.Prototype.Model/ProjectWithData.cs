// Stand-in for the solution builder's project with the data of its build: the project and its file's path.
namespace JetBrains.ProjectModel.Features.SolutionBuilders.Prototype.Model
{
  public sealed class ProjectWithData
  {
    public ProjectWithData(IProject project)
    {
      Project = project;
      ProjectFileLocation = project.ProjectFileLocation.FullPath;
    }

    public IProject Project { get; }

    /// <summary>The full path of the project's file.</summary>
    public string ProjectFileLocation { get; }
  }
}
