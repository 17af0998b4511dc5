using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.VsIntegration.Shell.Actions.Commands;
using JetBrains.VsIntegration.Shell.Actions.Revised.Menu;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.ExternalSources
{
  /// <summary>
  /// The command group that our modules window context menu is hooked to
  /// </summary>
  [VsctGuidSymbol("{c9dd4a58-47fb-11d2-83e7-00c04f9902c1}")]
  public class VsctGuidVsDebugGroupCmdSet : IVsctGuidSymbol
  {
  }

  /// <summary>
  /// The context menu ID that our modules window context menu is hooked to
  /// </summary>
  [VsctIDSymbol(0x509)]
  public class CmdIdModulesToolWindowContextMenu : IVsctParentGuidSymbol<VsctGuidVsDebugGroupCmdSet>
  {
  }

  /// <summary>
  /// Puts the symbol generation action into the Modules window context menu; the constructor
  /// parameter only establishes the dependency.
  /// </summary>
  public class InsertIntoVsModulesToolWindowContextMenu : IAction,
                                                          IVsctInsert<CmdIdModulesToolWindowContextMenu>
  {
    public InsertIntoVsModulesToolWindowContextMenu(GenerateSymbolsForModulesAction generateSymbols)
    {
    }
  }
}
