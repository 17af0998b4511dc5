/*
 * Removes the popup viewer's selected tests from their sessions. Update enables the action only
 * for a non-empty selection. Execute reads the selection again, notifies the popup context, and
 * then, for each session and element pair, excludes from that session the elements matching the
 * pair's criterion.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.PopupLayout;
using static JetBrains.Application.UI.Icons.CommonThemedIcons.CommonThemedIcons;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [Action("PopupTestsViewer.RemoveSelected", "Remove Selected Tests from Session", Icon = typeof (Delete))]
  public class RemoveSelectedTestsFromSessionAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var selectedTests = context.GetData(PopupTestsViewerDataConstants.SELECTED_TESTS);
      // IsNullOrEmpty covers both a missing selection and an empty one, so either case disables
      // the action.
      return !selectedTests.IsNullOrEmpty();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var selectedTests = context.GetData(PopupTestsViewerDataConstants.SELECTED_TESTS);
      if (selectedTests == null)
        return;

      // Turned into a list once, so the emptiness check and the loop read the same items.
      var list = selectedTests.AsList();
      if (list.IsEmpty())
        return;

      var popupWindowContext = context.GetData(PopupTestsViewerDataConstants.POPUP_WINDOW_CONTEXT);
      // Without a popup context the exclusion still goes ahead.
      popupWindowContext?.FireAnyOtherAction();

      foreach (var pair in list)
      {
        var elements = pair.Second;
        var session = pair.First;
        // Exclusion works by the elements' criterion rather than by element identity, and the
        // evaluator is taken from the context for each pair.
        session.ExcludeElementsMatching(elements.Criterion, context.GetComponent<IUnitTestElementCriterionEvaluator>());
      }
    }
  }
}
