/*
 * Turns tree node data into display text according to its runtime type: endpoint providers show
 * their class name, PSI modules their display name, and endpoint nodes their full path. The
 * registrations in the constructor decide which handler runs for a node's data value.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Application.I18n;
  using JetBrains.Application.UI.Controls.TreeView;
  using JetBrains.Application.UI.Controls.Utils;
  using JetBrains.Application.UI.TreeModels;
  using JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider;
  using JetBrains.MelbeTra.Psi.Modules;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.UI.RichText;

  public class EndpointsViewerTreeNodePresenter : StructuredPresenter<TreeModelNode, IPresentableItem>
  {
    public EndpointsViewerTreeNodePresenter()
    {
      Present<IEndpointsProvider>(PresentEndpointsProvider);
      Present<IPsiModule>(PresentPsiModule);
      Present<IEndpointsTreeNode>(PresentEndpointsTreeNode);
    }

    private void PresentEndpointsTreeNode(IEndpointsTreeNode value, IPresentableItem item, TreeModelNode structureElement, PresentationState state)
    {
      // The full path is shown verbatim and marked non-localizable, since it is data rather than
      // UI wording.
      item.RichText = new RichText(value.GetFullPath().NON_LOCALIZABLE());
    }

    private void PresentPsiModule(IPsiModule value, IPresentableItem item, TreeModelNode structureElement, PresentationState state)
    {
      item.RichText = new RichText(value.DisplayName);
    }

    private void PresentEndpointsProvider(IEndpointsProvider value, IPresentableItem item, TreeModelNode structureElement, PresentationState state)
    {
      // Shows the concrete runtime type name, so a provider whose class is RouteProvider is
      // labeled "RouteProvider".
      item.RichText = new RichText(value.GetType().Name.NON_LOCALIZABLE());
    }
  }
}
