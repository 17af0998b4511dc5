// Stand-in for the platform's factory of settings files, created as a component.
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  [ShellComponent]
  public class SettingsFactory : ISettingsFactory
  {
    public SettingsFileLive OpenLiveSettingsFile(FileSystemPath path, Lifetime lifetime, SettingsFactoryOptions options) =>
      new SettingsFileLive(path, lifetime, options);
  }
}
