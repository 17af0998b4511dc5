/*
 * Menu action that activates the Endpoints Viewer tool window; all of its behavior comes from the
 * generic activation handler.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Application.UI.ActionsRevised.Menu;
  using JetBrains.Application.UI.ToolWindowManagement;

  [Action("Endpoints Viewer Tool Window")]
  public class ShowEndpointsViewerAction : ActivateToolWindowActionHandler<EndpointsViewerToolWindowDescriptor>
  {
  }
}
