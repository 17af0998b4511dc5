/*
 * Ctrl+O action that shows an open-file dialog and passes the chosen file to
 * ConfigurationManager.EditConfig. It stops quietly at any missing piece.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotTrace.Configuration2Xml.Product.Components;
using JetBrains.Util;

namespace JetBrains.dotTrace.Configuration2Xml.Product.Actions
{
  [Action("Open Config", Id = 5944, IdeaShortcuts = new[] { "Control+O" }, VsShortcuts = new[] { "Control+O" })]
  public class OpenConfigAction : IExecutableAction
  {
    public const string Id = "OpenConfig";

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.TryGetComponent<ConfigurationManager>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var cfgMgr = context.TryGetComponent<ConfigurationManager>();
      if (cfgMgr == null)
        return;

      // The dialog component also comes from the data context. Without it the action ends with no
      // message.
      SaveOpenFileDialogComponent dlg = context.TryGetComponent<SaveOpenFileDialogComponent>();
      if (dlg == null)
        return;

      FileSystemPath file = dlg.GetOpenFile();
      // GetOpenFile already filters out cancelled, relative and missing paths. The existence check
      // is repeated here before the file is handed on for reading.
      if (file.IsNullOrEmpty() || !file.ExistsFile)
        return;

      cfgMgr.EditConfig(file);
    }
  }
}
