// Stand-in for the platform's reference of a project to a module: the module's name; an element of its project.

namespace JetBrains.ProjectModel
{
  public interface IProjectToModuleReference : IProjectElement
  {
    string Name { get; }

    /// <summary>The project that holds the reference; null where it is not known.</summary>
    IProject OwnerModule { get; }
  }
}
