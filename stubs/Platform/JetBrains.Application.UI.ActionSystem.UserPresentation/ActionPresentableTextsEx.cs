// Stand-in for the platform's shortcut text of an action: the IDE's keyboard schemes are the host's and not rebuilt, so it
// is the first shortcut that the action's attribute names for the default scheme, null when it names none.
using System.Linq;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.UserPresentation
{
  public static class ActionPresentableTextsEx
  {
    public static string GetPresentableShortcutText<TAction>(this IActionManager actionManager,
      IActionPresentableTexts.Decoration decoration) where TAction : IAction
    {
      var attribute = typeof(TAction).GetCustomAttributes(typeof(ActionAttribute), true).OfType<ActionAttribute>().FirstOrDefault();
      var shortcut = attribute?.VsShortcuts?.FirstOrDefault();
      return shortcut == null || decoration == IActionPresentableTexts.Decoration.English
        ? shortcut
        : shortcut.Replace("Control+", "^").Replace("Shift+", "⇧").Replace("Alt+", "⌥");
    }
  }
}
