/*
 * Imports templates from a user-chosen XML file into the settings layer bound to the explorer's
 * current filter, then has the filter panel reload that layer. The action is enabled only while
 * the data context holds a current filter. Each imported template is added to, or replaces one in,
 * that layer.
 */
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [Action("LiveTemplates.Import", "Import Templates…")]
  public class ImportTemplatesActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant) != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      // Execute receives its own context, so Update's check is repeated here.
      if (filter == null)
        return;

      using (var dialog = new OpenFileDialog {Title = "Import Templates", Filter = "Templates (*.xml)|*.xml"})
      {
        // Cancelling leaves the layer untouched and skips the panel reload.
        if (dialog.ShowDialog() != DialogResult.OK)
          return;
        foreach (var template in StoredTemplatesProvider.Instance.ImportTemplates(dialog.FileName))
          StoredTemplatesProvider.Instance.AddReplaceTemplate(filter.BoundSettingsStore, template);
      }

      // The panel reads its layer again to show the imported templates.
      var panel = context.GetData(TemplatesExplorerTabControl.TemplatesFilterPanelDataConstant);
      if (panel != null)
        panel.BoundSettingsStore = filter.BoundSettingsStore;
    }
  }
}
