// Stand-in for the platform's texts that present the action manager's actions: an action's shortcut is the first that
// its handler's attribute names for the default scheme (the keyboard schemes are the host's, not rebuilt), null for none.
using System.Linq;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.UserPresentation
{
  public static class ActionManagerPresentableTextsEx
  {
    private static readonly IActionPresentableTexts ourTexts = new Texts();

    extension(IActionManager actionManager)
    {
      public IActionPresentableTexts PresentableTexts => ourTexts;
    }

    private sealed class Texts : IActionPresentableTexts
    {
      public string GetShortcutText(IActionDefWithId actionDef, IActionPresentableTexts.Decoration decoration)
      {
        var handler = (actionDef as ActionDefs.ActionDef)?.HandlerType;
        var shortcut = handler?.GetCustomAttributes(typeof(ActionAttribute), true).OfType<ActionAttribute>().FirstOrDefault()?.VsShortcuts?.FirstOrDefault();
        return shortcut == null || decoration != IActionPresentableTexts.Decoration.Symbols
          ? shortcut
          : shortcut.Replace("Control+", "^").Replace("Shift+", "⇧").Replace("Alt+", "⌥");
      }
    }
  }
}
