/*
 * Prompts for a category name and tags every template selected in the current filter with it
 * through the explorer panel. Update enables the action only when at least one template is
 * selected, and Execute checks the same condition again before acting.
 */
using System;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Validation;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.PsiFeatures.UIInteractive.LiveTemplates.SrcView.TemplateEditor;
using JetBrains.MelbeTra.LiveTemplates.Resources;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Controls.Dialogs;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.LiveTemplates.ToolWindow
{
  [Action("LiveTemplates.CreateCategory", "New Category…", Icon = typeof(LiveTemplatesThemedIcons.NewFolderLiveTemplate), Id = 170)]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class CreateCategoryActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      return filter != null && filter.SelectedTemplates.Count > 0;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var filter = context.GetData(TemplatesFilterPanel.CurrentFilterDataConstant);
      if (filter == null || filter.SelectedTemplates.Count == 0)
        return;

      var panel = context.GetData(TemplatesExplorerTabControl.TemplatesFilterPanelDataConstant);
      // The panel must be present, because TagUids is called on it below without a null check.
      Assertion.Assert(panel != null, "panel != null");

      var parentWindow = Shell.Instance.GetComponent<IUIApplication>().MainWindow.TryGetActiveWindow();
      // The validator rejects only an empty name and returns its message. Any other text, even
      // whitespace alone, yields null and is accepted.
      using (var dialog = new PromptWinForm(parentWindow, "Create Category", "Category name:", "New Category", arg =>
        {
          if (arg.Length == 0)
            return "Category name cannot be empty";
          return null;
        }, context.GetComponent<IWindowsHookManager>(), context.GetComponent<FormValidators>(), context.GetComponent<IUIApplication>()))
      {
        if (dialog.ShowDialog(parentWindow) == System.Windows.Forms.DialogResult.OK)
        {
          // The UIDs of all selected templates are tagged with the entered name only on OK;
          // cancelling changes nothing.
          panel.TagUids(filter.SelectedTemplates.Select(template => template.UID), dialog.Value);
        }
      }
    }
  }
}
