// Stand-in for the platform's provider of the part types that travel over the protocol.
using JetBrains.Application.Catalogs.Filtering;

namespace JetBrains.Platform.RdFramework.RdVerification
{
  public interface IRdTypesCatalogProvider
  {
    /// <summary>The part types that the protocol's types catalog takes.</summary>
    IPartCatalogFilter Filter { get; }
  }
}
