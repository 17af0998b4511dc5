// Stand-in for the platform's metadata of an assembly: its name and what its tables hold.
using JetBrains.Metadata.Utils;

namespace JetBrains.Metadata.Reader.API
{
  public sealed class MetadataAssembly
  {
    public MetadataAssembly(AssemblyNameInfo assemblyName, MetadataAssemblyInternals internals)
    {
      AssemblyName = assemblyName;
      Internals = internals;
    }

    public AssemblyNameInfo AssemblyName { get; }

    public MetadataAssemblyInternals Internals { get; }
  }
}
