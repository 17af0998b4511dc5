/*
 * Feeds RunTestsActionBase the All_TESTS data, pairs of a session and its elements, and the text
 * "All Tests", which Update formats with the chosen provider's format.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  public abstract class RunAllTestsActionBase : RunTestsActionBase
  {
    protected override IEnumerable<Pair<IUnitTestSession, UnitTestElements>> GetElementsToRun(IDataContext context)
    {
      return context.GetData(PopupTestsViewerDataConstants.All_TESTS);
    }

    protected override string PresentationText
    {
      get
      {
        return "All Tests";
      }
    }
  }
}
