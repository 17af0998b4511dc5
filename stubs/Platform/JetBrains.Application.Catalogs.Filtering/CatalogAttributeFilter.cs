// Stand-in for the platform's filter of a catalog's parts by an attribute, whichever the attribute is.
using System;

namespace JetBrains.Application.Catalogs.Filtering
{
  public abstract class CatalogAttributeFilter : IPartCatalogFilter
  {
    public abstract bool Accepts(Type type);
  }
}
