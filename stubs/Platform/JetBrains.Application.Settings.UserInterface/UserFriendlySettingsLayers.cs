// Stand-in for the platform's layers of settings that the user edits in a solution: the stand-in's settings store is one
// layer, the default one ("This computer"), so it is the only one; without a settings store there is none.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using JetBrains.Application.Settings;
using JetBrains.ProjectModel;

namespace JetBrains.Application.Settings.UserInterface
{
  [SolutionComponent]
  public class UserFriendlySettingsLayers
  {
    public UserFriendlySettingsLayers([Optional] ISettingsStore settingsStore)
    {
      if (settingsStore == null)
        return;
      DefaultLayer = new UserFriendlySettingsLayer("This computer", settingsStore.BindToContextTransient(ContextRange.ApplicationWide), true);
      UserEditableLayers = new[] {DefaultLayer};
    }

    /// <summary>The layers of the store; the lifetime is the platform's.</summary>
    public UserFriendlySettingsLayers(JetBrains.Lifetimes.Lifetime lifetime, ISettingsStore settingsStore) : this(settingsStore)
    {
    }

    public UserFriendlySettingsLayer DefaultLayer { get; }

    public IEnumerable<UserFriendlySettingsLayer> UserEditableLayers { get; } = new UserFriendlySettingsLayer[0];
  }
}
