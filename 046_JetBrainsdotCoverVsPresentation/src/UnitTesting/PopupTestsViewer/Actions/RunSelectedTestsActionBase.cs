/*
 * Feeds RunTestsActionBase the SELECTED_TESTS data and the text "Selected Tests", which Update
 * formats with the provider's format; this base is shared by the run, cover and debug selected
 * actions.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.DataContext;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  public abstract class RunSelectedTestsActionBase : RunTestsActionBase
  {
    protected override IEnumerable<Pair<IUnitTestSession, UnitTestElements>> GetElementsToRun(IDataContext context)
    {
      return context.GetData(PopupTestsViewerDataConstants.SELECTED_TESTS);
    }

    protected override string PresentationText
    {
      get
      {
        return "Selected Tests";
      }
    }
  }
}
