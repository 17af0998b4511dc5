// Stand-in for the platform's handlers of an action manager's actions.
using System.Runtime.CompilerServices;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;

namespace JetBrains.Application.UI.ActionsRevised
{
  /// <summary>
  /// Gives each action manager one handler set, created on first use.
  /// </summary>
  public static class ActionManagerHandlersEx
  {
    private static readonly ConditionalWeakTable<IActionManager, ActionHandlers> ourHandlers = new ConditionalWeakTable<IActionManager, ActionHandlers>();

    extension(IActionManager actionManager)
    {
      public ActionHandlers Handlers => ourHandlers.GetValue(actionManager, _ => new ActionHandlers());
    }
  }
}
