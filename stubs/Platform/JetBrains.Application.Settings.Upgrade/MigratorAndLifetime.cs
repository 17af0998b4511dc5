// Stand-in for the platform's migrator type of a catalog with the lifetime of its catalog.
using JetBrains.Application.Catalogs;
using JetBrains.Util.Threading;

namespace JetBrains.Application.Settings.Upgrade
{
  public sealed class MigratorAndLifetime
  {
    public PartCatalogType MigratorType { get; set; }

    public SynchronizedLifetime SynLifetime { get; set; }
  }
}
