/*
 * Adds the internal solution-builder tool-window actions to the end of the internal windows menu.
 * The grouped actions are given as constructor parameters, in the order copy-local files, project
 * changes, build times, so the constructor body stays empty.
 */
using JetBrains.Application;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.InternalMenu;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.ProjectTracking;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal
{
  public class InternalSolBuilderToolWindowsIntoMenu : IAction, IInsertLast<InternalWindowsMenu>
  {
    public InternalSolBuilderToolWindowsIntoMenu(ShowCopyLocalFileServiceWindowActionHandler copyLocal,
      ShowProjectChangingReasonTrackerWindowActionHandler projectChanges, ShowBuildTimeWindowActionHandler buildTimes)
    {
    }
  }
}
