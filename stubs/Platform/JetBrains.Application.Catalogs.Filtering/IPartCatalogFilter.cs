// Stand-in for the platform's filter of a catalog's parts.
using System;

namespace JetBrains.Application.Catalogs.Filtering
{
  public interface IPartCatalogFilter
  {
    bool Accepts(Type type);
  }
}
