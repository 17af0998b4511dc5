// Stand-in for the platform's assembly of a part in a catalog, read by its name.
using System.Reflection;
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.Application.Catalogs
{
  public sealed class PartCatalogAssembly
  {
    private readonly Assembly myAssembly;

    public PartCatalogAssembly(Assembly assembly)
    {
      myAssembly = assembly;
    }

    public StringSource SimpleName => myAssembly.GetName().Name;
  }
}
