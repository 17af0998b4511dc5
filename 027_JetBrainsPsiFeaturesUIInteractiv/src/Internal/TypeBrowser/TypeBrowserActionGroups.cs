/*
 * Declares the menus and toolbars for the Type Browser. Each group is an action whose entries are
 * given by its constructor parameters, so the bodies stay empty. The windows-menu group wraps the
 * show action. The toolbar group combines refresh with the standard tree-browser actions. Both
 * context menus reuse the find-usages group.
 */
namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser
{
  [JetBrains.Application.BuildScript.Application.Zones.ZoneMarkerAttribute]
  public class TypeBrowserInternalWindowsMenu : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction, JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IInsertFirst<JetBrains.MelbeTra.Features.Internal.resources.FeaturesInternalWindowsMenu>
  {
    public TypeBrowserInternalWindowsMenu(ShowTypeBrowserAction showTypeBrowserAction)
    {
    }
  }

  public class TypeBrowserMembersContextMenuActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
    public TypeBrowserMembersContextMenuActionGroup(JetBrains.MelbeTra.Feature.Services.Menu.FindUsagesContextualGroup contextualGroup)
    {
    }
  }
  
  public class TypeBrowserActionBarActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
    /// <summary>
    /// Refresh comes before the standard tree-model browser actions on the window's toolbar.
    /// </summary>
    public TypeBrowserActionBarActionGroup(TypeBrowserRefreshAction typeBrowserRefreshAction,
      JetBrains.Application.UI.TreeBrowser.TreeModelBrowserStandardActionGroup
        treeModelBrowserStandardActionGroup)
    {
    }
  }

  public class TypeBrowserContextMenuActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
    /// <summary>
    /// Same find-usages entries as the members context menu, but for the browser's main tree.
    /// </summary>
    public TypeBrowserContextMenuActionGroup(JetBrains.MelbeTra.Feature.Services.Menu.FindUsagesContextualGroup contextualGroup)
    {
    }
  }
}
