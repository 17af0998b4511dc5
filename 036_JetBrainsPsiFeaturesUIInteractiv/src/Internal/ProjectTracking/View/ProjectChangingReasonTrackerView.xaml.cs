/*
 * Views for the project-change reason tracker. The outer view is a XAML control whose markup is
 * set up by InitializeComponent. The tree view renders its view model as a TreeGridBrowserPanel
 * built around the view model's descriptor. The shell components that the panel needs are resolved
 * from the shell.
 */
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionsRevised.Loader;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.TreeBrowser;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.ViewModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking.View
{
  [View]
  public partial class ProjectChangingReasonTrackerView : IView<ProjectChangingReasonTrackerViewModel>
  {
    public ProjectChangingReasonTrackerView()
    {
      InitializeComponent();
    }
  }
  
  [View]
  public class ProjectChangingReasonTrackerTreeView : ViewControl<ProjectChangingReasonTrackerTreeViewModel>
  {
    protected override System.Windows.UIElement OnRenderView(Lifetime lifetime,
      ProjectChangingReasonTrackerTreeViewModel automation)
    {
      TreeGridBrowserPanel panel = null;

      // Without a descriptor there is nothing to show, so no element is returned.
      if (automation.Descriptor == null)
        return null;

      void CreatePanel()
      {
        panel = new TreeGridBrowserPanel(lifetime, automation.Descriptor,
          Shell.Instance.GetComponent<IUIApplication>(),
          Shell.Instance.GetComponent<IActionBarManager>(),
          Shell.Instance.GetComponent<JetBrains.IDE.ResultList.ResultListManager>(),
          Shell.Instance.GetComponent<JetBrains.Application.Interop.NativeHook.IWindowsHookManager>(),
          Shell.Instance.GetComponent<IActionsAvailabilityService>());
      }

      // When the reentrancy guard is already executing, the panel is created directly; otherwise
      // creation runs through the guard. The panel variable stays null until CreatePanel runs.
      if (automation.Locks.ReentrancyGuard.IsExecuting)
        CreatePanel();
      else
        automation.Locks.ReentrancyGuard.Execute("a", CreatePanel);

      return panel;
    }
  }
}
