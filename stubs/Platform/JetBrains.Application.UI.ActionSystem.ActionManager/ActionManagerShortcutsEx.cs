// Stand-in for the platform's way from the action manager to the shortcuts of its actions.
using JetBrains.Application.UI.Actions.ActionManager;

namespace JetBrains.Application.UI.ActionSystem.ActionManager
{
  public static class ActionManagerShortcutsEx
  {
    public static ActionShortcuts ShortcutManagerEx(this IActionManager actionManager) => new ActionShortcuts(actionManager);
  }
}
