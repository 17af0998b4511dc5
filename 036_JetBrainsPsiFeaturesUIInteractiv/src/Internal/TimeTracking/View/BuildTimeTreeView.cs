/*
 * Builds the WPF element for a build-time tree view model by wrapping its descriptor in a
 * tree-grid browser panel, with the panel's services fetched from the shell. The panel is created
 * inside the view model's reentrancy guard, or directly when code is already running inside that
 * guard.
 */
#region

using System;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.SrcView.Automation;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.View
{
  [Application.UI.Automation.View]
  public class BuildTimeTreeView : ViewControl<BuildTimeTreeViewModel>
  {
    protected override System.Windows.UIElement OnRenderView(Lifetime lifetime, BuildTimeTreeViewModel automation)
    {
      JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.TreeGridBrowserPanel panel = null;
      // Without a descriptor there is nothing to browse, so no element is rendered.
      if (automation.Descriptor == null) return null;

      Action invokee = () =>
                         {
                           panel = new JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.TreeGridBrowserPanel(
                             lifetime, automation.Descriptor, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionBarManager>(), Shell.Instance.GetComponent<ResultListManager>(), Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>(), Shell.Instance.GetComponent<IActionsAvailabilityService>());
                          };

      // When the guard is already executing, the lambda runs in place rather than through Execute
      // again; either way the lambda is what assigns panel.
      if (automation.Locks.ReentrancyGuard.IsExecuting)
        invokee();
      else
        automation.Locks.ReentrancyGuard.Execute("a", invokee);

      return panel;
    }
  }
}
