/*
 * Declares the toolbar action group for the live templates tool window. Its constructor takes the
 * create-template, create-category, delete, import and export handlers. The class has no fields,
 * and the constructor body is empty.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ActionGroup("LiveTemplatesToolWindow.Toolbar", ActionGroupInsertStyles.Embedded, Id = 3052)]
  [ZoneMarker(typeof (IUIInteractiveEnvZone))]
  public class LiveTemplatesToolWindowToolbarActionGroup : IAction
  {
    public LiveTemplatesToolWindowToolbarActionGroup(CreateTemplateActionHandler createTemplateActionHandler, CreateCategoryActionHandler createCategoryActionHandler, DeleteTemplatesActionHandler deleteTemplatesActionHandler, ImportTemplatesActionHandler importTemplatesActionHandler, ExportTemplatesActionHandler exportTemplatesActionHandler)
    {
    }
  }
}
