// Stand-in for the platform's registering of a catalog's parts in a component container: the parts that bear the
// attribute and that every filter takes.
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;

namespace JetBrains.Application.Components
{
  public static class CatalogComponents
  {
    public static void RegisterCatalog<TAttribute>(IComponentContainer container, IPartCatalogSet catalogSet, IPartCatalogFilter[] filters)
      where TAttribute : System.Attribute =>
      ((ComponentContainer) container).RegisterCatalog<TAttribute>(((ShellPartCatalogSet) catalogSet).Filter(filters));
  }
}
