/*
 * Declares the "Folder Context Menu" action group, which is embedded into its parent menu and
 * takes the create, edit and delete template handlers through its constructor. The class holds no
 * fields, and the constructor does not keep these handlers.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates
{
  [ActionGroup("FolderContextMenu", ActionGroupInsertStyles.Embedded, Id = 3051, Text = "Folder Context Menu")]
  public class FolderContextMenuActionGroup : IAction
  {
    public FolderContextMenuActionGroup(CreateTemplateActionHandler createTemplateActionHandler, EditTemplateActionHandler editTemplateActionHandler, DeleteTemplatesActionHandler deleteTemplatesActionHandler)
    {
    }
  }
}
