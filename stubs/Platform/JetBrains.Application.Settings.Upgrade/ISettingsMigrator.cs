// Stand-in for the platform's migrator of settings: it moves the values of older settings within a layer's mount point.
namespace JetBrains.Application.Settings.Upgrade
{
  public interface ISettingsMigrator
  {
    void Migrate(ISettingsStorageMountPoint mount);
  }
}
