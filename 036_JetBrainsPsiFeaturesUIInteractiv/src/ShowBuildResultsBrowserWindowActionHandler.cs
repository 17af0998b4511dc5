/*
 * A menu action, inserted last in the Windows menu, that activates the build results tool window;
 * Update reports it available only when the data context holds a solution.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Resources;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;

  namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  [Action(typeof (Strings), nameof(Strings.BuildResultsActionText), Icon = typeof(SolBuilderDuoThemedIcons.SolBuilderDuoRun))]
  public class ShowBuildResultsBrowserWindowActionHandler : ActivateToolWindowActionHandler<BuildResultsBrowserDescriptor>, IInsertLast<WindowsMenu>
  {
    /// <summary>
    /// Returns false when there is no solution, and never calls nextUpdate.
    /// </summary>
    public override bool Update(IDataContext context, ActionPresentation presentation,
      DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      return solution != null;
    }
  }
}
