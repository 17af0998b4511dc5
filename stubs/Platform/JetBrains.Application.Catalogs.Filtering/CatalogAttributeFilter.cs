// Stand-in for the platform's filter of a catalog's parts by an attribute, whichever the attribute is.
using System;
using System.Linq;
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.Application.Catalogs.Filtering
{
  public abstract class CatalogAttributeFilter : IPartCatalogFilter
  {
    public abstract bool Accepts(Type type);

    public bool IsPassing(PartCatalogType part) => Accepts(part.Type);

    public CollectionSource<PartCatalogType> GetParts(CollectionSource<PartCatalogType> parts) => parts.Where(IsPassing).AsEnumCollectionSource();
  }
}
