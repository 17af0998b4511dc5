// Stand-in for the platform's set of the catalogs of the product's parts.

namespace JetBrains.Application.Catalogs
{
  public interface IPartCatalogSet
  {
    PartCatalog Catalog { get; }
  }
}
