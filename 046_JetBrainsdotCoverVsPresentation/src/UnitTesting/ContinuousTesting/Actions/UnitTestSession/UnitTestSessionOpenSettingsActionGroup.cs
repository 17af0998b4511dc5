/*
 * Action group labeled "Open settings", appended at the end of the unit test session action bar.
 * Its constructor takes the unit testing and continuous testing settings actions. Update shows the
 * group only when a session tree is present in the context.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Options.Options.ThemedIcons;
using JetBrains.MelbeTra.UnitTestExplorer.Session.Actions;
using JetBrains.MelbeTra.UnitTestFramework.Common;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.UnitTestSession
{
  [ActionGroup("UnitTestSession.OpenSettings", ActionGroupInsertStyles.All, Text = "Open settings", Icon = typeof(OptionsThemedIcons.Options))]
  public class UnitTestSessionOpenSettingsActionGroup : IPresentableAction, IInsertLast<UnitTestSessionActionBarContentActionGroup>
  {
    public UnitTestSessionOpenSettingsActionGroup(OpenUnitTestingSettingsAction unitTesting, OpenContinuousTestingSettingsAction continuousTesting)
    {
    }

    public bool Update(IDataContext context, ActionPresentation presentation)
    {
      var sessionTreeViewModel = context.GetData(UnitTestDataConstants.UNIT_TEST_SESSION_TREE);

      // Visibility depends solely on whether the context holds a session tree view model.
      if (sessionTreeViewModel == null) presentation.Visible = false;
      else presentation.Visible = true;

      // Returning the visibility flag makes the group enabled exactly when it is shown.
      return presentation.Visible;
    }
  }
}
