/*
 * Embedded toolbar group of the popup tests viewer, listing the cover-all and cover-selected
 * submenus, the debug, breakpoint-and-debug and remove actions.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [ActionGroup(ActionGroupId, ActionGroupInsertStyles.Embedded)]
  public class PopupTestsViewerToolbarActionGroup: IAction
  {
    public const string ActionGroupId = "PopupTestsViewer.Toolbar";
    /// <summary>
    /// The parameter list gives the group's members and their order; the body is empty and nothing
    /// is kept.
    /// </summary>
    public PopupTestsViewerToolbarActionGroup (CoverAllTestsActionGroup coverAllTestsGroup,
                                               CoverSelectedTestsActionGroup coverSelectedTestsGroup,
                                               DebugSelectedTestsAction debugSelectedTests,
                                               SetBreakpointAndDebugSelectedTestsAction setBreakpointAndDebugSelectedTests,
                                               RemoveSelectedTestsFromSessionAction removeSelectedTestsFromSession)
    { }
  }
}
