/*
 * Typed keys for the popup tests viewer's data context. The test keys hold pairs of a session and
 * the elements to act on in it: All_TESTS for the run-all actions, and SELECTED_TESTS for the run,
 * debug and remove actions. CODE_COORDS gives the breakpoint position, and POPUP_WINDOW_CONTEXT is
 * notified before the run and remove actions act.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext
{
  public static class PopupTestsViewerDataConstants
  {
    public static readonly DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>> All_TESTS = new DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>>("PopupTestsViewerDataConstants.AllTests");
    public static readonly DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>> All_OUTDATED_TESTS = new DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>>("PopupTestsViewerDataConstants.AllOutdatedTests");
    public static readonly DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>> SELECTED_TESTS = new DataConstant<IEnumerable<Pair<IUnitTestSession, UnitTestElements>>>("PopupTestsViewerDataConstants.SelectedTests");
    public static readonly DataConstant<CodeCoords> CODE_COORDS = new DataConstant<CodeCoords>("PopupTestsViewerDataConstants.CodeCoords");
    public static readonly DataConstant<IPopupWindowContext> POPUP_WINDOW_CONTEXT = new DataConstant<IPopupWindowContext>("PopupTestsViewerDataConstants.PopupWindowContext");
  }
}
