// Stand-in for the platform's catalog of the product's parts: the types of the product's assemblies in the active zones.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.Application.Catalogs
{
  public class ShellPartCatalogSet : IPartCatalogSet
  {
    private readonly IList<Type> myTypes;

    public ShellPartCatalogSet(ComponentCatalog catalog)
    {
      myTypes = catalog.PartTypes;
    }

    private ShellPartCatalogSet(IList<Type> types)
    {
      myTypes = types;
    }

    public PartCatalog Catalog => new PartCatalog(myTypes);

    /// <summary>The set of the parts that every filter takes.</summary>
    internal ShellPartCatalogSet Filter(IEnumerable<JetBrains.Application.Catalogs.Filtering.IPartCatalogFilter> filters) =>
      new ShellPartCatalogSet(myTypes.Where(type => filters.All(filter => filter.Accepts(type))).ToList());

    /// <summary>The concrete types that bear the attribute itself.</summary>
    public IEnumerable<Type> GetPartTypes(Type attribute) => myTypes.Where(type => !type.IsAbstract && type.IsDefined(attribute, false));
  }
}
