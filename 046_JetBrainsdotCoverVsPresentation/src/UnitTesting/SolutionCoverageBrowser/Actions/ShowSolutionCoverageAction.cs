/*
 * Defines the menu action that opens the solution coverage browser tool window, with the same two
 * shortcut chords for both the Visual Studio and IntelliJ keymaps. The action is placed after the
 * unit test sessions action in both the Windows menu and the unit tests menu. Its Update method
 * enables it only while the data context holds a solution, so it stays unavailable when no
 * solution is open.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.UnitTestExplorer.Actions;
using JetBrains.MelbeTra.UnitTestFramework.Actions;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Actions
{
  [Action("Unit Test Coverage", VsShortcuts = new[] {"Control+Alt+K S", "Control+Alt+K Control+Alt+S"}, IdeaShortcuts = new[] {"Control+Alt+K S", "Control+Alt+K Control+Alt+S"}, Icon = typeof(UnitTestingCoverageThemedIcons.UnitTestCoverage))]
  internal class ShowSolutionCoverageAction : ActivateToolWindowActionHandler<SolutionCoverageBrowserToolWindowDescriptor>,
                                              IInsertAfter<WindowsMenu, ShowUnitTestSessionsAction>,
                                              IInsertAfter<IntoUnitTestsMenu, ShowUnitTestSessionsAction>
  {
    // Returns the result directly without calling nextUpdate and leaves the presentation as it is.
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return context.GetData(ProjectModelDataConstants.SOLUTION) != null;
    }
  }
}
