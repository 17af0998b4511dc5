// Stand-in for the platform's name of any element of the project model: that of a project's item or reference, a
// solution or an assembly; empty for other elements.
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.ProjectModel
{
  public static class ProjectModelElementNameEx
  {
    extension(IProjectModelElement element)
    {
      public string Name =>
        element is IProjectItem item ? item.Name
        : element is IProjectToModuleReference reference ? reference.Name
        : element is ISolution solution ? solution.Name
        : element is IAssembly assembly ? assembly.AssemblyName.Name
        : "";
    }
  }
}
