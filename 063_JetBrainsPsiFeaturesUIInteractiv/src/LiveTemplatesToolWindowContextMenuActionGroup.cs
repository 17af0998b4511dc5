/*
 * Declares the context-menu action group for the live templates tool window. Its constructor takes
 * the create-template, create-category, delete and restore-original handlers. The class has no
 * fields, and the constructor body is empty.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ActionGroup("LiveTemplatesToolWindow.ContextMenu", ActionGroupInsertStyles.Embedded, Id = 3055)]
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  public class LiveTemplatesToolWindowContextMenuActionGroup : IAction
  {
    public LiveTemplatesToolWindowContextMenuActionGroup(
      CreateTemplateActionHandler createTemplateActionHandler,
      CreateCategoryActionHandler createCategoryActionHandler,
      DeleteTemplatesActionHandler deleteTemplatesActionHandler,
      RestoreOriginalActionHandler restoreOriginalActionHandler)
    {
    }
  }
}
