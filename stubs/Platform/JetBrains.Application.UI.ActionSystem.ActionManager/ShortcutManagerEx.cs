// Stand-in for the platform's text that tells how to run an action: its shortcut (the first that its attribute names for
// the default scheme; the IDE's keyboard schemes are the host's, not rebuilt), else its name from the menus.
using System.Linq;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.ActionManager
{
  public static class ShortcutManagerEx
  {
    public static string GetHowToExecuteText(IActionManager actionManager, IActionDefWithId actionDef)
    {
      if (actionDef == null)
        return "";
      var attribute = (actionDef as ActionDefs.ActionDef)?.HandlerType
        .GetCustomAttributes(typeof(ActionAttribute), true).OfType<ActionAttribute>().FirstOrDefault();
      var shortcut = attribute?.VsShortcuts?.FirstOrDefault();
      return shortcut ?? "the " + (attribute?.Text ?? actionDef.ActionId) + " command";
    }
  }
}
