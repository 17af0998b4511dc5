/*
 * Checkable action in the unit test session action bar, placed before the track-running-test
 * action, that switches continuous testing on or off for the session in the data context. Update
 * shows whether continuous testing is on and builds a label from the configured trigger and the
 * effective mode, with a matching icon. Execute asks for confirmation before turning testing off,
 * inverts the flag, and assigns the default mode when testing is turned on while the mode is Off.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.MelbeTra.UnitTestExplorer.Session.Actions;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Common;
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;
using JetBrains.UI.Icons;
using JetBrains.Util;
using System.Collections.Generic;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.UnitTestSession
{
  [ActionGroup(ActionGroupInsertStyles.All)]
  public class UnitTestSessionContinuousTestingModeAction : ICheckableAction,
    IInsertBefore<UnitTestSessionActionBarContentActionGroup, TrackRunningTestAction>
  {
    public const string DisableContinuousTestingConfirmationFormatString = "Do you want to disable continuous testing for session '{0}'?";

    /// <summary>
    /// Update indexes this map with the displayed mode; Off is always replaced by the default
    /// first, so each mode that can be shown needs an entry here.
    /// </summary>
    private static readonly IReadOnlyDictionary<ContinuousTestingMode, IconId> ourIcons = new Dictionary<ContinuousTestingMode, IconId>
    {
      {DotCoverContinuousTestingModes.RunAll, UnitTestingCoverageThemedIcons.ContinuousTestingModeRunAll.Id},
      {DotCoverContinuousTestingModes.RunNewAndOutdated, UnitTestingCoverageThemedIcons.ContinuousTestingModeRunOutdated.Id},
      {DotCoverContinuousTestingModes.CoverNewAndOutdated, UnitTestingCoverageThemedIcons.ContinuousTestingModeCover.Id}
    };

    /// <summary>
    /// Used both as the displayed mode while the session's mode is Off and as the mode assigned
    /// when testing is switched on from Off.
    /// </summary>
    private static readonly ContinuousTestingMode ourDefaultContinuousTestingMode = DotCoverContinuousTestingModes.CoverNewAndOutdated;

    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var sessionTreeViewModel = context.GetData(UnitTestDataConstants.UNIT_TEST_SESSION_TREE);
      if (sessionTreeViewModel == null)
      {
        presentation.Visible = false;
        return false;
      }

      var settingsStore = context.GetComponent<ISettingsStore>();
      // The setting is read through a transient binding on every Update, so the label follows the
      // current trigger without a subscription.
      var triggerMode = settingsStore.BindToContextTransient(ContextRange.ApplicationWide).GetValue((ContinuousTestingSettings s) => s.TriggerMode);

      presentation.Checked = sessionTreeViewModel.Session.ContinuousTestingIsOn.Value;

      // When the session mode is Off, the label and icon show the default mode instead; for
      // example, Off displays CoverNewAndOutdated's name and icon.
      var mode = sessionTreeViewModel.Session.ContinuousTestingMode.Value == ContinuousTestingMode.Off
        ? ourDefaultContinuousTestingMode
        : sessionTreeViewModel.Session.ContinuousTestingMode.Value;

      // Only the OnBuild trigger yields "Build"; any other trigger mode is labeled "Save".
      presentation.Text = $"Autostart Tests on {(triggerMode == ContinuousTestingTriggerMode.OnBuild ? "Build" : "Save")}: {mode.PresentableName}";
      presentation.Image = ourIcons[mode];
      presentation.Visible = true;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var sessionTreeViewModel = context.GetData(UnitTestDataConstants.UNIT_TEST_SESSION_TREE);
      if (sessionTreeViewModel == null)
      {
        return;
      }

      // Confirmation is asked only when turning testing off; answering no leaves the session
      // unchanged.
      if (sessionTreeViewModel.Session.ContinuousTestingIsOn.Value)
      {
        if (!MessageBox.ShowYesNo(DisableContinuousTestingConfirmationFormatString.FormatEx(sessionTreeViewModel.Session.Name.Value), "")) return;
      }

      sessionTreeViewModel.Session.ContinuousTestingIsOn.Value = !sessionTreeViewModel.Session.ContinuousTestingIsOn.Value;

      // Runs after the toggle, so this check is true only when testing has just been switched on
      // with no mode chosen.
      if (sessionTreeViewModel.Session.ContinuousTestingIsOn.Value && sessionTreeViewModel.Session.ContinuousTestingMode.Value == ContinuousTestingMode.Off)
        sessionTreeViewModel.Session.ContinuousTestingMode.Value = ourDefaultContinuousTestingMode;
    }

    public UnitTestSessionContinuousTestingModeAction(
      RunAllContinuousTestingModeAction runAllAction,
      RunNewAndOutdatedContinuousTestingModeAction runNewAndOutdatedAction,
      CoverNewAndOutdatedContinuousTestingModeAction coverNewAndOutdatedAction)
    {
    }
  }
}
