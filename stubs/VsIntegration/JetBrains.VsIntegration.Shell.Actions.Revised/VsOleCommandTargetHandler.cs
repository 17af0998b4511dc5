// Stand-in for the IDE integration's handler of Visual Studio's commands of the package (the integration's base layers,
// not rebuilt): the Visual Studio command id of an action, from the action manager's mapping.
using System;
using System.ComponentModel.Design;
using JetBrains.Application;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.VsIntegration.Shell.ActionManagement;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  [ShellComponent]
  public class VsOleCommandTargetHandler
  {
    private readonly IVsActionManager myActionManager;

    public VsOleCommandTargetHandler(IVsActionManager actionManager) => myActionManager = actionManager;

    /// <summary>Null for an action that is not loaded or that the command table does not hold.</summary>
    public CommandID TryGetCommandId(string actionId)
    {
      IActionDefWithId action;
      try
      {
        action = myActionManager.Defs.GetActionDefById(actionId);
      }
      catch (InvalidOperationException)
      {
        return null;
      }
      return action.TryGetCommandId(myActionManager.VsCommandIdMapping) is VsCommandId id ? (CommandID) id : null;
    }
  }
}
