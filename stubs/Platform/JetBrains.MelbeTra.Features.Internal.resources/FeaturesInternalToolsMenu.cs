// Stand-in for the product's menu of the internal features' tools (an engine's menu, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Internal.resources
{
  [ActionGroup("FeaturesInternalTools", ActionGroupInsertStyles.Submenu)]
  public class FeaturesInternalToolsMenu : IAction
  {
  }
}
