/*
 * Sets a breakpoint at the popup's code position and then debugs the selected tests. The action is
 * shown only when CODE_COORDS has a non-empty file name and a line of zero or more. Before
 * running, it adds the breakpoint through the automation model and cancels the run with an error
 * message if none was created.
 */
using EnvDTE;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using static JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [Action("PopupTestsViewer.SetBreakpointAndDebugSelected", "Set Breakpoint here and Debug Selected Tests", Icon = typeof (UnitTestingCoverageThemedIcons.DebugWithBreakpoint))]
  public class SetBreakpointAndDebugSelectedTestsAction : DebugSelectedTestsActionBase
  {
    protected override bool IsAvailable(IDataContext context)
    {
      var coords = context.GetData(PopupTestsViewerDataConstants.CODE_COORDS);
      return !string.IsNullOrEmpty(coords?.DocumentFileName) && coords.LineNumber >= 0;
    }

    protected override bool DoBeforeRun(IDataContext context)
    {
      var coords = context.GetData(PopupTestsViewerDataConstants.CODE_COORDS);
      if (coords == null)
        return false;

      var dte = context.GetComponent<DTE>();
      // The empty first argument leaves the function name out, so the breakpoint is placed by
      // file, line and column.
      var breakpoints = ((_DTE) dte).Debugger.Breakpoints.Add(string.Empty, coords.DocumentFileName,
        coords.LineNumber, coords.ColumnNumber);
      // A non-empty returned collection counts as success, and only then does the debug run go
      // ahead.
      if (breakpoints.Count > 0)
        return true;
      
      MessageBox.ShowError($"Failed to set breakpoint in {coords.DocumentFileName}, at line {coords.LineNumber}");
      return false;
    }

    protected override string PresentationText
    {
      get
      {
        // Null keeps the attribute's text instead of a provider-formatted one.
        return null;
      }
    }
  }
}
