// Stand-in for the product's menu of the internal features' windows (an engine's menu, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Internal.resources
{
  [ActionGroup("FeaturesInternalWindows", ActionGroupInsertStyles.Submenu)]
  public class FeaturesInternalWindowsMenu : IAction
  {
  }
}
