// Stand-in for the platform's layer of settings as the user sees it (this computer, the solution's team-shared, ...):
// its name, whether it is the default layer, and the settings store bound to it.
using JetBrains.Application.Settings;

namespace JetBrains.Application.Settings.UserInterface
{
  public class UserFriendlySettingsLayer
  {
    public UserFriendlySettingsLayer(string name, IContextBoundSettingsStore settingsStoreContext, bool isDefault)
    {
      Name = name;
      SettingsStoreContext = settingsStoreContext;
      IsDefault = isDefault;
    }

    public string Name { get; }

    public IContextBoundSettingsStore SettingsStoreContext { get; }

    public bool IsDefault { get; }
  }
}
