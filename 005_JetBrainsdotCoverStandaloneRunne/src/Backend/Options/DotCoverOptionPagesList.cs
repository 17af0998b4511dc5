/*
 * Supplies the options pages list as a shell component. Its only change from the base list is the
 * catalog filter, which is built from DotCoverOptionsPageAttribute, the attribute that every page
 * in these files is marked with.
 */
using JetBrains.Application;
using JetBrains.Application.UI.Options;
using JetBrains.Annotations;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.RunsProducts;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [ShellComponent]
  internal class DotCoverOptionPagesList : OptionPagesList
  {
    public DotCoverOptionPagesList([NotNull] ShellPartCatalogSet catalogueSet,
                                   [NotNull] ProductConfigurations productConfigurations)
      : base(catalogueSet, productConfigurations)
    {
    }

    protected override CatalogAttributeFilter CreateCatalogAttributeFilter()
    {
      return CatalogAttributeFilter<DotCoverOptionsPageAttribute>.Instance;
    }
  }
}
