// Stand-in for the platform's catalogs of a catalog set as they come and go: a view calls its handler with each catalog
// and the catalog's lifetime (the stand-in's set holds one catalog, whose lifetime is the view's).
using System;
using JetBrains.Lifetimes;

namespace JetBrains.Application.Catalogs
{
  public sealed class PartCatalogsView
  {
    private readonly PartCatalog myCatalog;

    public PartCatalogsView(PartCatalog catalog)
    {
      myCatalog = catalog;
    }

    public void View(Lifetime lifetime, Action<Lifetime, PartCatalog> handler) => handler(lifetime, myCatalog);
  }
}
