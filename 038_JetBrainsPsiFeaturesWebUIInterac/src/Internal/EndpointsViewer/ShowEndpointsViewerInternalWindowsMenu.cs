/*
 * Action-system declaration that inserts the endpoints viewer action first in the internal windows
 * menu; the constructor parameter names the action placed there.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Application.BuildScript.Application.Zones;
  using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
  using JetBrains.MelbeTra.Features.Internal.resources;

  [ZoneMarker]
  public class ShowEndpointsViewerInternalWindowsMenu : IAction, IInsertFirst<FeaturesInternalWindowsMenu>
  {
    public ShowEndpointsViewerInternalWindowsMenu(ShowEndpointsViewerAction showPsiViewerAction) { }
  }
}
