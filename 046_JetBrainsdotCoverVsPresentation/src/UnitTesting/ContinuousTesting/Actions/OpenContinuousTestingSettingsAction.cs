/*
 * Registers a menu action that opens the options dialog at the continuous testing page, reusing
 * the settings behaviour of its base class.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions
{
  [Action("dotCover.OpenContinuousTestingSettingsAction", "Continuous Testing Settings...")]
  public class OpenContinuousTestingSettingsAction : OpenSettingsActionBase
  {
    protected override string OptionsPageId => "dotCoverContinuousTesting";
  }
}
