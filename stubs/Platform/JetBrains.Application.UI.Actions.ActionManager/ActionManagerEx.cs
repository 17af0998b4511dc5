// Stand-in for the platform's running of an action by its type in a given data context, when the action is available
// there.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.Actions.ActionManager
{
  public static class ActionManagerEx
  {
    /// <summary>False when the action is not available in the context.</summary>
    public static bool ExecuteAction<TAction>(this IActionManager actionManager, IDataContext context) where TAction : IExecutableAction
    {
      var action = (TAction) Activator.CreateInstance(typeof(TAction), true);
      if (!action.Update(context, new ActionPresentation(), () => true))
        return false;
      action.Execute(context, () => { });
      return true;
    }
  }
}
