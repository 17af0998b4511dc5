// Stand-in for the platform's layer of settings as the user sees it (this computer, the solution's team-shared, ...):
// its name, whether it is the default layer, the settings store bound to it, and how it is shown.
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;

namespace JetBrains.Application.Settings.UserInterface
{
  public class UserFriendlySettingsLayer
  {
    public UserFriendlySettingsLayer(string name, IContextBoundSettingsStore settingsStoreContext, bool isDefault)
    {
      Name = name;
      SettingsStoreContext = settingsStoreContext;
      IsDefault = isDefault;
      DisplayName = new Property<string>("UserFriendlySettingsLayer.DisplayName", name);
      Icon = new Property<IconId>("UserFriendlySettingsLayer.Icon", null);
    }

    public string Name { get; }

    public IContextBoundSettingsStore SettingsStoreContext { get; }

    public bool IsDefault { get; }

    /// <summary>The order of the layers that the user edits: lower first.</summary>
    public double Priority { get; set; }

    /// <summary>The name shown, its name unless changed.</summary>
    public IProperty<string> DisplayName { get; }

    /// <summary>The icon shown; none unless set.</summary>
    public IProperty<IconId> Icon { get; }
  }
}
