/*
 * Base for checkable actions that each stand for one continuous testing mode of the unit test
 * session found in the data context. Update shows the item only when such a session exists. It
 * checks the item when continuous testing is on in this mode, and its label follows the
 * application-wide trigger setting. Execute works as a toggle: clicking the active mode asks
 * before turning continuous testing off. Any other click switches the session to this mode and
 * turns it on.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Common;
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.UnitTestSession
{
  public abstract class ContinuousTestingModeActionBase : ICheckableAction
  {
    /// <summary>
    /// Supplied by each subclass; it is the mode this action selects and compares against to decide
    /// the check mark.
    /// </summary>
    protected abstract ContinuousTestingMode ContinuousTestingMode { get; }

    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var unitTestSession = context.GetData(UnitTestDataConstants.UNIT_TEST_SESSION_TREE);
      if (unitTestSession == null)
      {
        presentation.Visible = false;

        return false;
      }

      var settingsStore = context.GetComponent<ISettingsStore>();
      var continuousTestingTriggerMode = settingsStore
        .BindToContextTransient(ContextRange.ApplicationWide)
        .GetValue((ContinuousTestingSettings s) => s.TriggerMode);

      presentation.Checked = unitTestSession.Session.ContinuousTestingIsOn.Value &&
                             unitTestSession.Session.ContinuousTestingMode.Value == ContinuousTestingMode;
      // With the trigger mode Build the text reads "Autostart Tests on Build: " plus the mode's
      // presentable name; every other trigger mode shows "Save" instead.
      presentation.Text = $"Autostart Tests on {(continuousTestingTriggerMode == ContinuousTestingTriggerMode.Build ? "Build" : "Save")}: {ContinuousTestingMode.PresentableName}";
      presentation.Visible = true;

      return true;
    }

    public void Execute(IDataContext context)
    {
      var unitTestSession = context.GetData(UnitTestDataConstants.UNIT_TEST_SESSION_TREE);
      if (unitTestSession == null) return;

      if (unitTestSession.Session.ContinuousTestingMode.Value == ContinuousTestingMode &&
          unitTestSession.Session.ContinuousTestingIsOn.Value)
      {
        // Answering no leaves the session untouched; answering yes turns continuous testing off
        // but keeps the session's mode.
        if (!MessageBox.ShowYesNo($"Do you want to disable continuous testing for session '{unitTestSession.Session.Name.Value}'?", ""))
          return;

        unitTestSession.Session.ContinuousTestingIsOn.Value = false;
      }
      else
      {
        // The mode is written before the switch is turned on, so the session already carries the
        // new mode at the moment it becomes on.
        unitTestSession.Session.ContinuousTestingMode.Value = ContinuousTestingMode;
        unitTestSession.Session.ContinuousTestingIsOn.Value = true;
      }
    }
  }
}
