/*
 * Registers a menu action that activates the CopyLocal tool window. The action is available only
 * in the WPF UI zone.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal
{
  [Action("Copy&Local files", Icon = typeof(CommonThemedIcons.Copy16x16))]
  [ZoneMarker]
  public class ShowCopyLocalFileServiceWindowActionHandler : ActivateToolWindowActionHandler<CopyLocalFileServiceWindowDescriptor>, IRequire<IWpfUIEnvZone>
  {
    public override bool Update([NotNull] IDataContext context, [NotNull] ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is enabled only while the data context carries a solution; with no solution
      // open, Update returns false.
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }
  }
}
