// Stand-in for the platform's filter of a catalog's parts.
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.Application.Catalogs.Filtering
{
  public interface IPartCatalogFilter
  {
    /// <summary>True for a part that the filter lets through.</summary>
    bool IsPassing(PartCatalogType part);

    /// <summary>The parts that the filter lets through, in their order.</summary>
    CollectionSource<PartCatalogType> GetParts(CollectionSource<PartCatalogType> parts);
  }
}
