// Stand-in for the platform's assembly of a parts catalogue: its name, its file, and its attributes.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Util;

namespace JetBrains.Application.Parts
{
  public sealed class PartCatalogueAssembly
  {
    private readonly Assembly myAssembly;

    public PartCatalogueAssembly(Assembly assembly)
    {
      myAssembly = assembly;
    }

    public AssemblyName AssemblyName => myAssembly.GetName();

    /// <summary>The file it was loaded from; null for an assembly made in memory.</summary>
    public FileSystemPath Location => string.IsNullOrEmpty(myAssembly.Location) ? null : FileSystemPath.Parse(myAssembly.Location);

    public IEnumerable<PartCatalogueAttribute> GetAttributes() => myAssembly.GetCustomAttributesData().Select(data => new PartCatalogueAttribute(data));
  }
}
