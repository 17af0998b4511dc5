// Stand-in for the platform's installer data: a value that the installer writes under a registry key (the empty name
// is the key's default value).
using JetBrains.Util;

namespace JetBrains.Application.Install.InstallationData
{
  public sealed class InstalledRegistryValue
  {
    public InstalledRegistryValue(InstalledRegistryHive hive, BackSlashSeparatedRelativePath key, string name, string value)
    {
      Hive = hive;
      Key = key;
      Name = name;
      Value = value;
    }

    public InstalledRegistryHive Hive { get; }
    public BackSlashSeparatedRelativePath Key { get; }
    public string Name { get; }
    public string Value { get; }
  }
}
