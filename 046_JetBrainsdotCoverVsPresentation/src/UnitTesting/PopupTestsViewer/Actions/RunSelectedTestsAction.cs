/*
 * Runs the selected tests in the popup viewer with the provider under the "Process" key;
 * IInsertLast places it last in CoverSelectedTestsActionGroup.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Resources;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [Action("PopupTestsViewer.RunSelectedAction", null, Icon = typeof(UnitTestingThemedIcons.RunTest))]
  public class RunSelectedTestsAction : RunSelectedTestsActionBase, IInsertLast<CoverSelectedTestsActionGroup>
  {
    protected override IHostProviderDescriptor GetHostProviderDescriptor()
    {
      return UnitTestHost.Instance.GetProviderDescriptor("Process");
    }
  }
}
