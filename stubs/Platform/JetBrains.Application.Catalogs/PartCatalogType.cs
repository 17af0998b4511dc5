// Stand-in for the platform's type of a part in a catalog, read by its names.
using System;
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.Application.Catalogs
{
  public sealed class PartCatalogType
  {
    private readonly Type myType;

    public PartCatalogType(Type type)
    {
      myType = type;
    }

    public PartCatalogAssembly Assembly => new PartCatalogAssembly(myType.Assembly);

    public StringSource FullName => myType.FullName;

    /// <summary>The part's type itself, for the platform's own lists of parts.</summary>
    internal Type Type => myType;
  }
}
