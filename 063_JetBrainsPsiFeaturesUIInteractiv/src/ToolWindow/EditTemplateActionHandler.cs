/*
 * An action enabled only when the data context holds a filter with exactly one selected template;
 * running it opens that template in the editor, saving to the filter's settings store.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.LiveTemplates.UI.TemplateEditor;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [Action("LiveTemplates.EditTemplate", "Edit Template")]
  public class EditTemplateActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      // SelectedTemplate is null when none or several templates are selected, so the action is
      // disabled then.
      return filter != null && filter.SelectedTemplate != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      // Execute repeats the check of Update and does nothing if it fails.
      if (filter == null || filter.SelectedTemplate == null)
        return;

      // Clears the panel's recorded mouse-down point, if a panel is in the context, so a later
      // left-button move does not start dragging the selection.
      context.GetData(TemplatesExplorerTabControl.TemplatesFilterPanelDataConstant)?.CancelDrag();
      TemplateEditorManager.Instance.EditTemplate(filter.SelectedTemplate, filter.BoundSettingsStore);
    }
  }
}
