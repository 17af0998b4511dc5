// Stand-in for the platform's host of projects of one kind: it changes the project files that it loads.
namespace JetBrains.ProjectModel.ProjectsHost
{
  public interface IProjectHost
  {
    /// <summary>Writes the reference into the project file of the mark.</summary>
    void AddReference(IProjectMark projectMark, IProjectToModuleReference reference);

    /// <summary>Takes the reference out of the project file of the mark.</summary>
    void RemoveReference(IProjectMark projectMark, IProjectToModuleReference reference);
  }
}
