/*
 * Adds an attach-to-process action to the Process Explorer context menu. GetProcessItem supplies
 * the shared selection check for both entry points. Update requires both a selected item and an
 * IProcessExplorerInterop component. Execute repeats the item lookup and passes the item's
 * ProcessId to AttachToProcess.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Platform.VisualStudio.Backend.Resources;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Actions;
using JetBrains.UI.Features.ProcessExplorer;
using JetBrains.UI.SrcView.ProcessExplorer;
using JetBrains.UI.SrcView.ProcessExplorer.Actions;
using JetBrains.Util;
using System.Linq;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.IDE.ProcessExplorer
{
  [Action(typeof(Strings), "AttachActionText")]
  public class ProcessExplorerAttachToProcessActionHandler : IExecutableAction,
                                                             INeedMainThreadToUpdateAction,
                                                             IInsertLast<ProcessExplorerContextMenuFileActionGroup>
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return GetProcessItem(context) != null && context.TryGetComponent<IProcessExplorerInterop>() != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var processItem = GetProcessItem(context);

      if (processItem != null)
        context.GetComponent<IProcessExplorerInterop>().AttachToProcess(processItem.Data.ProcessId);
    }

    [CanBeNull]
    protected IProcessTreeItem GetProcessItem(IDataContext context)
    {
      var items = context.GetData(JetBrains.UI.Features.ProcessExplorer.ProcessExplorer.ProcessTreeSelectedItems);
      // fast exit
      if (items.IsNullOrEmpty())
        return null;

      if (context.TryGetComponent<JetBrains.UI.Features.ProcessExplorer.ProcessExplorer>() != null)
      {
        // With several processes selected, only the first item in the selection collection is
        // attached; the rest are ignored.
        return items.FirstOrDefault();
      }
      return null;
    }

  }
}
