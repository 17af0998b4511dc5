/*
 * An action enabled when the current filter has one or more selected templates; running it asks
 * for an XML file path and exports those templates there.
 */
using System.Linq;
using System.Windows.Forms;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.Feature.Services.LiveTemplates.Settings;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [Action("LiveTemplates.Export", "Export Templates…")]
  public class ExportTemplatesActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      // Quick list rows are not in SelectedTemplates, so selecting only them leaves the action
      // disabled.
      return filter != null && filter.SelectedTemplates.Count > 0;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (filter == null || filter.SelectedTemplates.Count == 0)
        return;

      // The dialog is disposed after use; cancelling it writes nothing.
      using (var dialog = new SaveFileDialog {Title = "Export Templates", Filter = "Templates (*.xml)|*.xml", FileName = "Templates.xml"})
      {
        // ToList copies the selection as it stands when the dialog closes.
        if (dialog.ShowDialog() == DialogResult.OK)
          StoredTemplatesProvider.Instance.ExportTemplates(filter.SelectedTemplates.ToList(), dialog.FileName);
      }
    }
  }
}
