// Stand-in for the platform's catalog of the product's parts: the types of the product's assemblies in the active zones
// (but those that this runtime can't make: WPF's, under Mono).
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

    /// <summary>The set's catalogs as they come and go (the stand-in's set is one catalog, for good).</summary>
    public PartCatalogsView Catalogs => new PartCatalogsView(Catalog);

    /// <summary>The set of the parts that every filter takes.</summary>
    internal ShellPartCatalogSet Filter(IEnumerable<JetBrains.Application.Catalogs.Filtering.IPartCatalogFilter> filters) =>
      new ShellPartCatalogSet(myTypes.Where(type => filters.All(filter => filter.IsPassing(new PartCatalogType(type)))).ToList());

    /// <summary>The concrete types that bear the attribute itself.</summary>
    public IEnumerable<Type> GetPartTypes(Type attribute) => myTypes.Where(type => !type.IsAbstract && type.IsDefined(attribute, false) && Loads(type));

    /// <summary>False for a type whose members name types that the runtime lacks; readying it to run makes the runtime lay
    /// it out, which fails for such a type.</summary>
    private static bool Loads(Type type)
    {
      try
      {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        return true;
      }
      catch (TypeLoadException)
      {
        return false;
      }
      catch (System.IO.FileNotFoundException)
      {
        return false;
      }
    }
  }
}
