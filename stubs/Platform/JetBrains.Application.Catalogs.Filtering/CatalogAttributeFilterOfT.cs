// Stand-in for the platform's filter of a catalog's parts by an attribute.
using System;

namespace JetBrains.Application.Catalogs.Filtering
{
  /// <summary>Takes the parts that bear the attribute themselves.</summary>
  public sealed class CatalogAttributeFilter<TAttribute> : CatalogAttributeFilter where TAttribute : Attribute
  {
    public static readonly CatalogAttributeFilter<TAttribute> Instance = new CatalogAttributeFilter<TAttribute>();

    public override bool Accepts(Type type) => type.IsDefined(typeof(TAttribute), false);
  }
}
