/*
 * An internal action that switches the frontend between in-process and out-of-process mode. Update
 * keeps it enabled and relabels it from the interop's current mode. Execute queues the toggle on
 * the threading component instead of calling it inline.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.I18n;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.Threading;

namespace JetBrains.Platform.VisualStudio.Backend.Actions.Defs.Shell.Internal;

[Action("ToggleOutOfProcessMode",
  "Toggle Out-Of-Process",
  VsShortcuts = ["Control+Alt+Shift+D1 O"],
  IdeaShortcuts = ["Control+Alt+Shift+D1 O"]
)]
public class ToggleOutOfProcessModeAction : IExecutableAction, IInsertFirst<InternalOopMenu>
{
  public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
  {
    var backendToVisualStudioInternalShellActionsInterop = context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>();
    // The label names the target mode, so while IsOutOfProcess is true the item reads "To
    // in-process mode".
    presentation.Text = (backendToVisualStudioInternalShellActionsInterop.IsOutOfProcess.Value ? "To in-process mode" : "To out-of-process mode").NON_LOCALIZABLE();
    return true;
  }

  public void Execute(IDataContext context, DelegateExecute nextExecute)
  {
    var threading = context.GetComponent<IThreading>();
    var backendToVisualStudioInternalShellActionsInterop = context.GetComponent<IBackendToVisualStudioInternalShellActionsInterop>();
    // Queued under Lifetime.Eternal, so no ending lifetime cancels it, and the toggle task is not
    // awaited, so its outcome is not observed here.
    threading.Queue(Lifetime.Eternal, "ToggleOutOfProcess", () => TaskEx.NoAwait(backendToVisualStudioInternalShellActionsInterop.ToggleOutOfProcessAsync()));
  }
}
