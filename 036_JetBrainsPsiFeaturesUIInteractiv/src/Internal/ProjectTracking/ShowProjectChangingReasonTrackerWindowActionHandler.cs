/*
 * Action that opens the project changes tracker tool window through
 * ActivateToolWindowActionHandler, keyed by its descriptor type. It requires the WPF UI zone. It
 * is offered only when the data context carries a solution.
 */
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking
{
  [Action("Project Changes Tracker", Icon = typeof(CommonThemedIcons.Document))]
  [ZoneMarker]
  public class ShowProjectChangingReasonTrackerWindowActionHandler : ActivateToolWindowActionHandler<ProjectChangingReasonTrackerWindowDescriptor>, IRequire<IWpfUIEnvZone>
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Returns false when no solution is open; nextUpdate is not consulted.
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }
  }
}
