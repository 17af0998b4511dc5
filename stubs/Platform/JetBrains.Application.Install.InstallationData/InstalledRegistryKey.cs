// Stand-in for the platform's installer data: a registry key that the installer makes.
using JetBrains.Util;

namespace JetBrains.Application.Install.InstallationData
{
  public sealed class InstalledRegistryKey
  {
    public InstalledRegistryKey(InstalledRegistryHive hive, BackSlashSeparatedRelativePath key)
    {
      Hive = hive;
      Key = key;
    }

    public InstalledRegistryHive Hive { get; }
    public BackSlashSeparatedRelativePath Key { get; }
  }
}
