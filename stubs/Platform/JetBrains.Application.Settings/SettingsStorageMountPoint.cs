// Stand-in for the platform's mount point of a settings layer: the store that holds the layer's values, and its kind.
namespace JetBrains.Application.Settings
{
  public sealed class SettingsStorageMountPoint : ISettingsStorageMountPoint
  {
    public SettingsStorageMountPoint(SettingsStore store, SettingsStorageMountPointFlags flags)
    {
      Store = store;
      Flags = flags;
    }

    public SettingsStore Store { get; }

    public SettingsStorageMountPointFlags Flags { get; }
  }
}
