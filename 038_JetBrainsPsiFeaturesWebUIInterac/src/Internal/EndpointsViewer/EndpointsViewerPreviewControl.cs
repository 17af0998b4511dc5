/*
 * Tree-grid view used as the preview pane of the endpoints viewer: it renders a section model
 * through the given presenter and passes double-clicks to a navigation callback. Shell services
 * supply the action manager, UI application, hook manager and a reentrancy-guarded invocator.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using System;
  using System.Windows.Input;
  using JetBrains.Application.Threading;
  using JetBrains.Application.UI.Actions.ActionManager;
  using JetBrains.Application.UI.Components;
  using JetBrains.Application.UI.Controls.TreeGrid;
  using JetBrains.Application.UI.Controls.TreeView;
  using JetBrains.Application.UI.Controls.Utils;
  using JetBrains.Application.UI.TreeModels;
  using JetBrains.Application.UI.UIAutomation;
  using JetBrains.Lifetimes;
  using JetBrains.MelbeTra.Feature.Services.Tree.SectionsManagement;
  using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
  using JetBrains.UI.PreviewControls.EventsBased;
  using JetBrains.Application.Interop.NativeHook;
  using JetBrains.MelbeTra.Resources.Shell;

  public class EndpointsViewerPreviewControl : TreeGridPresentableView, IPreviewControl
  {
    public EndpointsViewerPreviewControl(Lifetime lifetime, StructuredPresenter<TreeModelNode, IPresentableItem> presenter, 
      TreeSectionModel previewModel, TreeViewController controller, Action<TreeModelNode> navigate) 
      : base(lifetime, new ReentrancyGuardedActionInvocator(Shell.Instance.GetComponent<IShellLocks>().ReentrancyGuard), 
        controller, Shell.Instance.GetComponent<IUIApplication>(), Shell.Instance.GetComponent<IActionManager>(),
        Shell.Instance.GetComponent<IWindowsHookManager>())
    {
      Presenter = presenter;
      Model = previewModel;

      // A double-click passes whichever node is selected at that moment, not necessarily the node
      // under the cursor.
      MouseButtonEventHandler viewOnMouseDoubleClick = (sender, args) => navigate(SelectedNode);
      // Bracket subscribes now and unsubscribes when the lifetime ends, so the handler does not
      // outlive that lifetime.
      lifetime.Bracket(
        () => MouseDoubleClick += viewOnMouseDoubleClick,
        () => MouseDoubleClick -= viewOnMouseDoubleClick);
    }

    /// <summary>
    /// The preview panel sees this control through an automation wrapper, and each read of the
    /// property builds a new wrapper.
    /// </summary>
    IAutomation IPreviewControl.PreviewPanelContent
    {
      get { return new AutomationWrapper(this); }
    }
  }
}
