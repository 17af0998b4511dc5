// Stand-in for the platform's reference in an assembly's metadata to another assembly, by its name.
using JetBrains.Metadata.Utils;

namespace JetBrains.Metadata.Reader.API
{
  public sealed class AssemblyReference
  {
    public AssemblyReference(AssemblyNameInfo assemblyName)
    {
      AssemblyName = assemblyName;
    }

    public AssemblyNameInfo AssemblyName { get; }
  }
}
