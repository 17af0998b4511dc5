// Stand-in for the platform's mount point of a settings layer: the store that holds the layer's values.
namespace JetBrains.Application.Settings
{
  public interface ISettingsStorageMountPoint
  {
    SettingsStore Store { get; }
  }
}
