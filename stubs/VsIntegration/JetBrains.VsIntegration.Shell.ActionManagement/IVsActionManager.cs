// Stand-in for the IDE integration's action manager in Visual Studio (the integration's base layers, not rebuilt): the
// definitions of the actions loaded, and the Visual Studio command ids that the package gives them.
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.VsIntegration.Shell.Actions.Revised;

namespace JetBrains.VsIntegration.Shell.ActionManagement
{
  public interface IVsActionManager
  {
    IActionDefs Defs { get; }

    VsCommandIdMapping VsCommandIdMapping { get; }
  }
}
