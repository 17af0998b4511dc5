/*
 * Immutable automation record that carries the tool window instance and solution services (change
 * manager, PSI files, declared-element navigation) for the endpoints viewer window.
 */
namespace JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer
{
	using JetBrains.Application.changes;
	using JetBrains.Application.UI.ToolWindowManagement;
  using JetBrains.Application.UI.UIAutomation;
	using JetBrains.ProjectModel;
	using JetBrains.MelbeTra.Feature.Services.Navigation;
	using JetBrains.MelbeTra.Psi.Files;

	public sealed record EndpointsViewerToolWindowContent(ToolWindowInstance ToolWindowInstance, ChangeManager ChangeManager, ISolution Solution,
		IPsiFiles PsiFiles, DeclaredElementNavigationService DeclaredElementNavigationService) : AAutomationRecord;
}
