// Stand-in for the platform's catalogue of parts, read from the runtime's types: the given types are the parts, and the
// assemblies are theirs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.Parts
{
  public sealed class PartsCatalogueOfRuntimeTypes : IPartsCatalogue
  {
    private readonly IList<Type> myTypes;

    public PartsCatalogueOfRuntimeTypes(IEnumerable<Type> types)
    {
      myTypes = types.ToList();
    }

    public IEnumerable<PartCatalogueAssembly> GetAssemblies() => myTypes.Select(type => type.Assembly).Distinct().Select(assembly => new PartCatalogueAssembly(assembly));

    public IEnumerable<PartCatalogueType> GetParts() => myTypes.Select(type => new PartCatalogueType(type));
  }
}
