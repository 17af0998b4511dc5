// Stand-in for the project model's place of an assembly file on the disk; null for a file of no known place.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public static class AssemblyFileLocationEx
  {
    extension(IAssemblyFile file)
    {
      public FileSystemPath Location => file.Assembly?.Location?.AssemblyPhysicalPath;
    }
  }
}
