/*
 * Submenu group in the popup tests viewer that runs all tests with the provider under the "Cover"
 * key, getting gathering, enabling and running from RunAllTestsActionBase; RunAllTestsAction
 * inserts itself last here.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [ActionGroup("PopupTestsViewer.CoverAllActionGroup", ActionGroupInsertStyles.Submenu, Icon = typeof(UnitTestingCoverageThemedIcons.CoverAll))]
  public class CoverAllTestsActionGroup : RunAllTestsActionBase
  {
    protected override IHostProviderDescriptor GetHostProviderDescriptor()
    {
      return UnitTestHost.Instance.GetProviderDescriptor("Cover");
    }
  }
}
