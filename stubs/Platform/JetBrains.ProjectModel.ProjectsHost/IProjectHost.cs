// Stand-in for the platform's host of projects of one kind: it changes the project files that it loads.
namespace JetBrains.ProjectModel.ProjectsHost
{
  public interface IProjectHost
  {
    /// <summary>Writes the reference into the project file of the mark.</summary>
    void AddReference(IProjectMark projectMark, IProjectToModuleReference reference);

    /// <summary>Takes the reference out of the project file of the mark.</summary>
    void RemoveReference(IProjectMark projectMark, IProjectToModuleReference reference);

    /// <summary>Writes the item into the project file of the mark.</summary>
    void AddItem(IProjectMark projectMark, IProjectItem projectItem);

    /// <summary>The item is taken out of the project file of the mark when the session commits.</summary>
    IProjectHostEditItemSession RemoveItem(IProjectMark projectMark, IProjectItem projectItem);

    /// <summary>The project file of the mark names the item at its place when the session commits, as it was named at its
    /// place now.</summary>
    IProjectHostEditItemSession UpdateItem(IProjectMark projectMark, IProjectItem projectItem);
  }
}
