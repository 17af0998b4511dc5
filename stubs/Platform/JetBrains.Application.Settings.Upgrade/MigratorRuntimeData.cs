// Stand-in for the platform's data of a migrator made for its catalog: the migrator itself.
namespace JetBrains.Application.Settings.Upgrade
{
  public sealed class MigratorRuntimeData
  {
    public MigratorRuntimeData(ISettingsMigrator migrator)
    {
      Migrator = migrator;
    }

    public ISettingsMigrator Migrator { get; }
  }
}
