// Stand-in for the platform's presentation of a module: a project's name, an assembly's name.
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;

namespace JetBrains.ProjectModel
{
  public static class ModulePresentationEx
  {
    extension(IModule module)
    {
      public string Presentation => module switch
      {
        IProject project => project.Name,
        IAssembly assembly => assembly.AssemblyName?.Name,
        _ => module?.ToString()
      };
    }
  }
}
