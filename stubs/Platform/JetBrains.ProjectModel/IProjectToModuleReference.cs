// Stand-in for the platform's reference of a project to a module: the module's name.

namespace JetBrains.ProjectModel
{
  public interface IProjectToModuleReference
  {
    string Name { get; }
  }
}
