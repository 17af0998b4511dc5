/*
 * Runs all tests in the popup viewer with the provider under the "Process" key; IInsertLast places
 * it last in CoverAllTestsActionGroup.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Resources;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [Action("PopupTestsViewer.RunAllAction", null, Icon = typeof (UnitTestingThemedIcons.RunAll))]
  public class RunAllTestsAction : RunAllTestsActionBase, IInsertLast<CoverAllTestsActionGroup>
  {
    protected override IHostProviderDescriptor GetHostProviderDescriptor()
    {
      return UnitTestHost.Instance.GetProviderDescriptor("Process");
    }
  }
}
