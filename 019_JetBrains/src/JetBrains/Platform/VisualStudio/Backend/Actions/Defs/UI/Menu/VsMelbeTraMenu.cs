/*
 * Declares a VSCT group symbol with ID 260 under the shell main-menu GUID and a menu action
 * inserted into that group. The menu takes the StartShell package action and the main menu group
 * as constructor parameters.
 */
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionSystem;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Package;
using JetBrains.VsIntegration.Shell.Actions.Commands;
using JetBrains.VsIntegration.Shell.Actions.Revised.Menu;
using JetBrains.VsIntegration.Shell.Actions.Revised.MenuDef;
using static JetBrains.VsIntegration.Shell.Actions.Revised.Menu.VsctIDSymbolType;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.UI.Menu;

[VsctIDSymbol(260, Guid)]
public class IDG_VS_MM_TOOLSADDINS : IVsctParentGuidSymbol<VsctGuidShlMainMenu>;

public class VsMelbeTraMenu(PackageStartShell startShell, VsMainMenuGroup melbeTra) :
	IAction,
	IVsctInsert<IDG_VS_MM_TOOLSADDINS>
{
	/// <summary>
	/// The ampersand marks M as the menu's access key in Windows menu text.
	/// </summary>
	public const string MenuText = "&MelbeTra";
}
