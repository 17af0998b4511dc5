// Stand-in for the platform's definition of a separator among an action group's entries.
using System;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public class ActionSeparator : ActionDefs.ActionGroupDef
  {
    public ActionSeparator(Type handlerType, string actionId) : base(handlerType, actionId)
    {
    }
  }
}
