// Stand-in for the platform's kinds of a settings layer's mount point: IsDefault for the layer of the defaults.
using System;

namespace JetBrains.Application.Settings
{
  [Flags]
  public enum SettingsStorageMountPointFlags
  {
    None = 0,
    IsDefault = 1
  }
}
