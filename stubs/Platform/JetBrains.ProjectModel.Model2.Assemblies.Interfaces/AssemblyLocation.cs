// Stand-in for the platform's place of an assembly: the file on the disk.
using JetBrains.Util;

namespace JetBrains.ProjectModel.Model2.Assemblies.Interfaces
{
  public sealed class AssemblyLocation
  {
    public AssemblyLocation(VirtualFileSystemPath assemblyPhysicalPath)
    {
      AssemblyPhysicalPath = assemblyPhysicalPath;
    }

    public VirtualFileSystemPath AssemblyPhysicalPath { get; }
  }
}
