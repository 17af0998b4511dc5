/*
 * Registers a menu action that opens the options dialog at the unit testing page through the
 * shared base behaviour.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions
{
  [Action("dotCover.OpenUnitTestingSettingsAction", "Unit Testing Settings...")]
  public class OpenUnitTestingSettingsAction : OpenSettingsActionBase
  {
    protected override string OptionsPageId => "UnitTesting";
  }
}
