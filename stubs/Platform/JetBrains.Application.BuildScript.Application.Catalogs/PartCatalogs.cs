// Stand-in for the platform's making of part catalogs: the stand-in reads the assemblies' types by reflection rather
// than their metadata.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.Catalogs;
using JetBrains.Lifetimes;

namespace JetBrains.Application.BuildScript.Application.Catalogs
{
  public static class PartCatalogs
  {
    /// <summary>The catalog of every type of the assemblies (those that load).</summary>
    public static PartCatalog CreateWithMetadataReaderFromRuntimeAssemblies(Lifetime lifetime, IEnumerable<Assembly> assemblies) =>
      new PartCatalog(assemblies.SelectMany(TypesOf).ToList());

    private static IEnumerable<System.Type> TypesOf(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(type => type != null);
      }
    }
  }
}
