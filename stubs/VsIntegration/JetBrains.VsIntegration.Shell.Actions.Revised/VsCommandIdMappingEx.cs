// Stand-in for the IDE integration's look-up of an action's Visual Studio command id (the integration's base layers,
// not rebuilt).
using JetBrains.Application.UI.ActionsRevised.Loader;

namespace JetBrains.VsIntegration.Shell.Actions.Revised
{
  public static class VsCommandIdMappingEx
  {
    /// <summary>Null for an action that the command table does not hold.</summary>
    public static VsCommandId? TryGetCommandId(this IActionDefWithId action, VsCommandIdMapping mapping) =>
      mapping.TryGetCommandId(action.ActionId);
  }
}
