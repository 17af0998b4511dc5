// Stand-in for the platform's list of the pages that a product's options dialog shows: the pages of the catalog that
// the product's filter takes (the dialog itself is the host's, not rebuilt).
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Environment.RunsProducts;

namespace JetBrains.Application.UI.Options
{
  public abstract class OptionPagesList
  {
    private readonly Lazy<IList<Type>> myPages;

    protected OptionPagesList(ShellPartCatalogSet catalogSet, ProductConfigurations productConfigurations)
    {
      myPages = new Lazy<IList<Type>>(() =>
      {
        var filter = CreateCatalogAttributeFilter();
        return catalogSet.Catalog.ApplyFilter(filter).AllPartTypes.Select(part => part.Type).Where(type => !type.IsAbstract).ToList();
      });
    }

    /// <summary>The types of the pages that the dialog shows.</summary>
    public IList<Type> Pages => myPages.Value;

    /// <summary>Which parts of the catalog are this product's pages.</summary>
    protected abstract CatalogAttributeFilter CreateCatalogAttributeFilter();
  }
}
