// Stand-in for the platform's catalog of the product's parts.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Catalogs.Filtering;

namespace JetBrains.Application.Catalogs
{
  /// <summary>The part types, interfaces included.</summary>
  public sealed class PartCatalog
  {
    private readonly IList<Type> myTypes;

    public PartCatalog(IList<Type> types)
    {
      myTypes = types;
    }

    public IEnumerable<PartCatalogType> AllPartTypes => myTypes.Select(type => new PartCatalogType(type));

    /// <summary>The parts that bear the attribute themselves.</summary>
    public IEnumerable<PartCatalogType> GetPartsWithAttribute<TAttribute>() where TAttribute : Attribute =>
      myTypes.Where(type => type.IsDefined(typeof(TAttribute), false)).Select(type => new PartCatalogType(type));

    /// <summary>The catalog of the parts that the filter takes.</summary>
    public PartCatalog ApplyFilter(IPartCatalogFilter filter) => new PartCatalog(myTypes.Where(type => filter.IsPassing(new PartCatalogType(type))).ToList());
  }
}
