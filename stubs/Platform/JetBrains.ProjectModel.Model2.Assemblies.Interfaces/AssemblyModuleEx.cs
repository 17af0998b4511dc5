// Stand-in for the platform's helpers of an assembly module: its name, the version id of its module read from its file
// (empty for an assembly of no file or one that can't be read), its solution, a pointer to it and whether it stands, as
// for any element.
using System;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public static class AssemblyModuleEx
  {
    extension(IAssembly assembly)
    {
      public string Name => assembly.AssemblyName.Name;

      public Guid Mvid
      {
        get
        {
          var path = assembly.Location?.AssemblyPhysicalPath.FullPath;
          if (string.IsNullOrEmpty(path))
            return Guid.Empty;
          try
          {
            return System.Reflection.Assembly.ReflectionOnlyLoadFrom(path).ManifestModule.ModuleVersionId;
          }
          catch (Exception exception) when (exception is System.IO.IOException || exception is BadImageFormatException)
          {
            return Guid.Empty;
          }
        }
      }
    }

    public static ISolution GetSolution(this IAssembly assembly) => ProjectModelElementSolutionEx.GetSolution(assembly);

    public static IProjectModelElementPointer CreatePointer(this IAssembly assembly) => ProjectModelElementPointerEx.CreatePointer(assembly);

    public static bool IsValid(this IAssembly assembly) => ProjectModelElementSolutionEx.IsValid(assembly);
  }
}
