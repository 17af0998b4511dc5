// Stand-in for the platform's internal action that writes the product's shortcuts into the action map that the maker's
// IDEs share in its own sources (not rebuilt: only an entry of the menus here).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised
{
  [Action("Update Multi-IDE Action Map with Product Shortcuts")]
  public class UpdateMultiIdeActionMapWithMelbeTraShortcuts : IAction
  {
  }
}
