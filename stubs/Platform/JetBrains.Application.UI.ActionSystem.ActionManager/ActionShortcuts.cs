// Stand-in for the platform's shortcuts of the actions: an action's shortcut as text for the user (in English), empty
// when it has none.
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.UserPresentation;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.ActionManager
{
  public sealed class ActionShortcuts
  {
    private readonly IActionManager myActionManager;

    public ActionShortcuts(IActionManager actionManager)
    {
      myActionManager = actionManager;
    }

    public string GetPresentableShortcutText<TAction>() where TAction : IAction =>
      myActionManager.GetPresentableShortcutText<TAction>(IActionPresentableTexts.Decoration.English) ?? "";

    public string GetPresentableShortcutText(JetBrains.Application.UI.ActionsRevised.Loader.IActionDefWithId actionDef) =>
      myActionManager.PresentableTexts.GetShortcutText(actionDef, IActionPresentableTexts.Decoration.English) ?? "";
  }
}
