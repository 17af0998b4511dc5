// Stand-in for the platform's tables of an assembly's metadata: the assemblies it refers to.
using System.Collections.Generic;

namespace JetBrains.Metadata.Reader.API
{
  public sealed class MetadataAssemblyInternals
  {
    public MetadataAssemblyInternals(IList<AssemblyReference> referencedAssemblies)
    {
      ReferencedAssemblies = referencedAssemblies;
    }

    public IList<AssemblyReference> ReferencedAssemblies { get; }
  }
}
