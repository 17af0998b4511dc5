// Stand-in for the platform's look-up of an action's definition by its id that gives null when no action has it.
using System;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public static class ActionDefsByIdEx
  {
    public static IActionDefWithId TryGetActionDefById(this IActionDefs defs, string actionId)
    {
      try
      {
        return defs.GetActionDefById(actionId);
      }
      catch (InvalidOperationException)
      {
        return null;
      }
    }
  }
}
