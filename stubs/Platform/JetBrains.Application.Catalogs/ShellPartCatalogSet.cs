// Stand-in for the platform's catalog of the product's parts: the types of the product's assemblies in the active zones.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;

namespace JetBrains.Application.Catalogs
{
  public class ShellPartCatalogSet
  {
    private readonly IList<Type> myTypes;

    public ShellPartCatalogSet(ComponentCatalog catalog)
    {
      myTypes = catalog.PartTypes;
    }

    /// <summary>The concrete types that bear the attribute itself.</summary>
    public IEnumerable<Type> GetPartTypes(Type attribute) => myTypes.Where(type => !type.IsAbstract && type.IsDefined(attribute, false));
  }
}
