// Stand-in for the IDE integration's guid symbol of Visual Studio's command table (VSCT) for the shell's main menu
// (guidSHLMainMenu of the Visual Studio SDK).
using JetBrains.VsIntegration.Shell.Actions.Commands;

namespace JetBrains.VsIntegration.Shell.Actions.Revised.MenuDef
{
  [VsctGuidSymbol("{d309f791-903f-11d0-9efc-00a0c911004f}")]
  public class VsctGuidShlMainMenu : IVsctGuidSymbol
  {
  }
}
