// Stand-in for the platform's helpers of assembly names.
using JetBrains.Application.platforms;
using JetBrains.Util;

namespace JetBrains.Metadata.Utils
{
  public static class AssemblyNameUtil
  {
    /// <summary>The name of the assembly in the file; null when the file holds none.</summary>
    public static AssemblyNameInfo GetAssemblyNameInfo(FileSystemPath path, AssemblyInfoDatabase database) => database.GetAssemblyName(path);
  }
}
