// Stand-in for the platform's running of an action by its definition: its handler is created and, when its update
// allows it, executed, in the action manager's data context.
using System;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionsRevised.Handlers
{
  public static class ActionDefExecutionEx
  {
    /// <summary>False when the action is not enabled.</summary>
    public static bool EvaluateAndExecute(this IActionDefWithId def, IActionManager actionManager) =>
      def.EvaluateAndExecute(actionManager, null);

    /// <summary>As above, in the data context given (none: the action manager's).</summary>
    public static bool EvaluateAndExecute(this IActionDefWithId def, IActionManager actionManager, JetBrains.Application.DataContext.IDataContext dataContext)
    {
      var handler = def is ActionDefs.ActionDef made ? Activator.CreateInstance(made.HandlerType) : null;
      var context = dataContext ?? actionManager.DataContexts.Empty;
      switch (handler)
      {
        case IExecutableAction executable:
          if (!executable.Update(context, new ActionPresentation(), () => false))
            return false;
          executable.Execute(context, () => { });
          return true;
        case ICheckableAction checkable:
          if (!checkable.Update(context, new CheckedActionPresentation()))
            return false;
          checkable.Execute(context);
          return true;
        default:
          return false;
      }
    }
  }
}
