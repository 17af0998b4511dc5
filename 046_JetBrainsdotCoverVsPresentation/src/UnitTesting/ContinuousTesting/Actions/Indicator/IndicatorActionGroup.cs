/*
 * Declares the context-menu action group for the continuous testing indicator. The constructor
 * body is empty. Its parameters name the group's items in order.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions.MenuGroups;
using JetBrains.MelbeTra.UnitTestExplorer.Actions;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.Indicator
{
  [ActionGroup(Id, ActionGroupInsertStyles.None)]
  public class IndicatorActionGroup : IAction
  {
    public const string Id = "ContinuousTestingIndicator.ContextMenu";

    /// <summary>
    /// The items are the session list, then a separator, then the continuous testing settings
    /// entry.
    /// </summary>
    public IndicatorActionGroup(
      ShowUnitTestSessionsAction showUnitTestSessions,
      Separator sep,
      OpenContinuousTestingSettingsAction openContinuousTestingSettings
      )
    {
    }
  }
}
