/*
 * Submenu group in the popup tests viewer that runs the selected tests with the provider under the
 * "Cover" key; RunSelectedTestsActionBase supplies the elements, and RunSelectedTestsAction
 * inserts itself last here.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.MelbeTra.UnitTestFramework;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.Actions
{
  [ActionGroup("PopupTestsViewer.CoverSelected", ActionGroupInsertStyles.Submenu, Icon = typeof(UnitTestingCoverageThemedIcons.Cover))]
  public class CoverSelectedTestsActionGroup : RunSelectedTestsActionBase
  {
    protected override IHostProviderDescriptor GetHostProviderDescriptor()
    {
      return UnitTestHost.Instance.GetProviderDescriptor("Cover");
    }
  }
}
