// Stand-in for the platform's place of an assembly at a file.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public static class AssemblyLocationEx
  {
    public static AssemblyLocation ToAssemblyLocation(this FileSystemPath path) => new AssemblyLocation(path);
  }
}
