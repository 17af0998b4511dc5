// Stand-in for the platform's list of all the definitions of actions and groups that it loaded: those of the actions of
// the loaded assemblies.
using System.Collections.Generic;

namespace JetBrains.Application.UI.ActionsRevised.Loader
{
  public static class ActionDefsAllEx
  {
    public static IEnumerable<ActionDefs.ActionDef> GetAllActionDefs(this IActionDefs defs) => ((ActionDefs) defs).GetAllActionDefs();
  }
}
