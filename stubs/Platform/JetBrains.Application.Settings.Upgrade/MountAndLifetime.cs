// Stand-in for the platform's mount point to migrate, with the lifetime of the migration.
using JetBrains.Util.Threading;

namespace JetBrains.Application.Settings.Upgrade
{
  public sealed class MountAndLifetime
  {
    public ISettingsStorageMountPoint Mount { get; set; }

    public SynchronizedLifetime SynLifetime { get; set; }
  }
}
