// Stand-in for the platform's helpers that name assemblies.
using System.Reflection;

namespace JetBrains.Metadata.Utils
{
  public static class AssemblyNameInfoEx
  {
    public static AssemblyNameInfo GetNameInfo(this Assembly assembly) => new AssemblyNameInfo(assembly.GetName());
  }
}
