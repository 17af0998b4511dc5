// Stand-in for the platform's pointer from a project descriptor to the project it nests in.
namespace JetBrains.ProjectModel.Update
{
  public class ProjectPointer
  {
    /// <summary>A null project points at the solution itself.</summary>
    public ProjectPointer(IProject project)
    {
      Project = project;
    }

    public IProject Project { get; }
  }
}
