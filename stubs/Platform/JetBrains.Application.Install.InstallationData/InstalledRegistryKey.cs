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

    /// <summary>A key under this one, in the same hive.</summary>
    public InstalledRegistryKey CreateKey(BackSlashSeparatedRelativePath relative) => new InstalledRegistryKey(Hive, Key / relative);

    /// <summary>A value of this key; a number is written as its decimal text.</summary>
    public InstalledRegistryValue CreateValue(string name, object value) =>
      new InstalledRegistryValue(Hive, Key, name, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
  }
}
