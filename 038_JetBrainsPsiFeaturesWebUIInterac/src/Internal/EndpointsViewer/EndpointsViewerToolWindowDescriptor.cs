/*
 * Registers the Endpoints Viewer tool window with multiple instances allowed and visibility
 * remembered per solution. Its first instance's automation is solution tool window content
 * wrapping EndpointsViewerToolWindowContent. All configuration lives in the attribute.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
  using JetBrains.Application.Parts;
  using JetBrains.Application.UI.ToolWindowManagement;
  using JetBrains.IDE.UI;
  using JetBrains.MelbeTra.Psi.Resources;

  [ToolWindowDescriptor(
      Instantiation.DemandAnyThreadSafe,
      Type = ToolWindowType.MultiInstance,
      VisibilityPersistenceScope = ToolWindowVisibilityPersistenceScope.Solution,
      ProductNeutralId = "EndpointsViewerWindow",
      Text = "Endpoints Viewer",
      Icon = typeof (PsiSymbolsThemedIcons.Constructor),
      FirstInstanceAutomation = typeof (SolutionToolWindowContent<EndpointsViewerToolWindowContent>)
  )]
  public class EndpointsViewerToolWindowDescriptor : ToolWindowDescriptor
  {
  }
}
