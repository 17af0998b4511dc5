// Stand-in for the platform's shortcuts of the action manager's actions, and an action's shortcut as text for the user
// (empty when it has none).
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.Application.UI.ActionSystem.ActionManager
{
  public static class ActionDefShortcutsEx
  {
    extension(IActionManager actionManager)
    {
      public ActionShortcuts Shortcuts => new ActionShortcuts(actionManager);
    }

    public static string GetPresentableShortcutText(this IActionDefWithId actionDef, ActionShortcuts shortcuts) =>
      shortcuts.GetPresentableShortcutText(actionDef);
  }
}
