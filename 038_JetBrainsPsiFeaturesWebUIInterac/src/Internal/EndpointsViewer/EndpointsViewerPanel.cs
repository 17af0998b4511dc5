/*
 * Tree-grid browser panel that hosts the endpoints viewer descriptor. It takes the action bar
 * manager, result list manager, windows hook manager and actions availability service from the
 * shell instead of from its callers.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Annotations;
  using JetBrains.Application.Interop.NativeHook;
  using JetBrains.Application.UI.ActionSystem.ActionBar;
  using JetBrains.Application.UI.Components;
  using JetBrains.IDE.ResultList;
  using JetBrains.IDE.TreeBrowser;
  using JetBrains.Lifetimes;
  using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
  using JetBrains.MelbeTra.Resources.Shell;

  public class EndpointsViewerPanel : TreeGridBrowserPanel
  {
    public EndpointsViewerPanel(Lifetime lifetime, [NotNull] TreeModelBrowserDescriptorBase descriptor, [NotNull] IUIApplication environment)
      : base(lifetime, descriptor, environment,
        Shell.Instance.GetComponent<IActionBarManager>(),
        Shell.Instance.GetComponent<ResultListManager>(),
        Shell.Instance.GetComponent<IWindowsHookManager>(),
        Shell.Instance.GetComponent<IActionsAvailabilityService>())
    {
      // Disables state preservation on the inherited tree-grid view for this panel.
      myTreeGridPresentableView.PreserveState = false;
    }
  }
}
