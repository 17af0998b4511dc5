// Stand-in for the platform's factory of settings files.
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  public interface ISettingsFactory
  {
    /// <summary>The settings file at the path, read when it exists and written on Flush and when the lifetime ends.</summary>
    SettingsFileLive OpenLiveSettingsFile(FileSystemPath path, Lifetime lifetime, SettingsFactoryOptions options);
  }
}
