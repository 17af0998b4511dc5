// Stand-in for the platform's catalogue of parts as its metadata describes them: the assemblies and the part types.
using System.Collections.Generic;

namespace JetBrains.Application.Parts
{
  public interface IPartsCatalogue
  {
    IEnumerable<PartCatalogueAssembly> GetAssemblies();

    IEnumerable<PartCatalogueType> GetParts();
  }
}
