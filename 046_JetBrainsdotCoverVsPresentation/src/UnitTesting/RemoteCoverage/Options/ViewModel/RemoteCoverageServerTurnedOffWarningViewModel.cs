/*
 * Holds the warning text and a visibility flag, initially true, for a notice shown in the remote
 * coverage options.
 */
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel
{
  public class RemoteCoverageServerTurnedOffWarningViewModel : AAutomation, IOptionCanBeVisible
  {
    public RemoteCoverageServerTurnedOffWarningViewModel(Lifetime lifetime, string warningText)
    {
      WarningText = warningText;
      // Visibility starts as true and its property is owned by the given lifetime.
      IsVisibleProperty = new Property<bool>(lifetime, "RemoteCoverageServerTurnedOffWarningViewModel.IsVisibleProperty", true);
    }

    public IProperty<bool> IsVisibleProperty { get; set; }
    public string WarningText { get; private set; }
  }
}
