// Stand-in for the platform's manager of the settings migrations: a migrator ([MigrateSettings]) is made by the
// container (with the constructor of the most parameters) and applied to a layer's mount point when asked, what it throws
// logged.
using System;
using System.Linq;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Settings.Logging;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings.Upgrade
{
  public class SettingsMigrationManager
  {
    public SettingsMigrationManager(Lifetime lifetimeUnsync, ISettingsStore store, ISettingsLogger settingsLogger, ShellPartCatalogSet catalogSet,
      IComponentContainer container, IThreading threading, ManualOverride manualOverride)
    {
    }

    protected static ISettingsMigrator CreateMigratorInstance(Lifetime lifetime, PartCatalogType migratorType, IComponentContainer container,
      IExceptionThrowingLogger logger) =>
      (ISettingsMigrator) ((ComponentContainer) container).Create(migratorType.Type);

    protected static MigratorRuntimeData GetMigratorData(ISettingsMigrator migrator, ISettingsStore store, IExceptionThrowingLogger logger) =>
      new MigratorRuntimeData(migrator);

    protected static void ApplyMigratorToMount(MigratorAndLifetime migrator, MigratorRuntimeData data, MountAndLifetime mount, object reason,
      ISettingsStore store, IComponentContainer container, IExceptionThrowingLogger logger)
    {
      try
      {
        data.Migrator.Migrate(mount.Mount);
      }
      catch (Exception exception)
      {
        JetBrains.Util.Logging.Logger.GetLogger(typeof(SettingsMigrationManager)).LogException(exception);
      }
    }
  }
}
