// Stand-in for the platform's running of an action by its type: in the data context of the active control, when the
// action is available there.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.Actions.ActionManager
{
  public static class ActionManagerExecuteEx
  {
    /// <summary>False when the action is not available in the context.</summary>
    public static bool ExecuteAction<TAction>(this IActionManager actionManager) where TAction : IExecutableAction
    {
      var action = (TAction) Activator.CreateInstance(typeof(TAction), true);
      var context = actionManager.DataContexts.CreateOnActiveControl(Lifetime.Eternal);
      if (!action.Update(context, new ActionPresentation(), () => true))
        return false;
      action.Execute(context, () => { });
      return true;
    }

    /// <summary>Runs the action by its type as <see cref="ExecuteAction{TAction}(IActionManager)"/>, unless the lifetime
    /// has ended.</summary>
    public static void ExecuteActionGuarded<TAction>(this IActionManager actionManager, Lifetime lifetime) where TAction : IExecutableAction
    {
      if (lifetime.IsAlive)
        actionManager.ExecuteAction<TAction>();
    }
  }
}
