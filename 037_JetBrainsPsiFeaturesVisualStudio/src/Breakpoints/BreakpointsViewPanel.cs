/*
 * A tree browser view for breakpoints that maps keys to breakpoint actions: Delete runs
 * DeleteBreakpointAction and Space runs ToggleBreakpointAction. Each action is looked up through
 * the action manager and evaluated and executed under a shell read lock.
 */
using System;
using System.Windows.Input;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Handlers;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Navigation;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class BreakpointsViewPanel : TreeModelBrowserView {
    private IActionManager myActionManager;

    public BreakpointsViewPanel(Lifetime lt, BreakpointsBrowserDescriptor treeModelBrowserDescriptorBase, IUIApplication application, IActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager, IFrameFocusHelper frameFocusHelper) : base(lt, treeModelBrowserDescriptorBase, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper) {
      myActionManager = Shell.Instance.GetComponent<IActionManager>();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e) {
      // Finds the action definition for type t and runs it, or queues it, under a read lock keyed
      // by its action id; EvaluateAndExecute is called with null as its second argument.
      void ExecAction(Type t)
      {
        var actionDef = myActionManager.Defs.GetActionDef(t);
        UIApplication.ShellLocks.ExecuteOrQueueReadLock(actionDef.ActionId, () =>
        {
          actionDef.EvaluateAndExecute(myActionManager, null);
        });
      }

      if (e.Key == Key.Delete) {
        ExecAction(typeof(DeleteBreakpointAction));
        // Marking the event handled consumes Delete and Space, yet base.OnPreviewKeyDown still
        // runs for every key, and all other keys pass through unchanged.
        e.Handled = true;
      } else if (e.Key == Key.Space) {
        ExecAction(typeof(ToggleBreakpointAction));
        e.Handled = true;
      }

      base.OnPreviewKeyDown(e);
    }
  }
}
