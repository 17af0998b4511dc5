/*
 * Supplies the options page warning about legacy .testsettings files. It holds fixed warning text,
 * visibility and enabled properties that the options dialog reads, and a Learn More command that
 * opens a help topic.
 */
#nullable enable
using JetBrains.Annotations;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.Options.ViewModel;

public class LegacyTestSettingsWarningViewModel :
  AAutomation,
  IOptionCanBeVisible,
  IOptionCanBeEnabled
{
  private readonly HelpSystem myHelpSystem;

  public LegacyTestSettingsWarningViewModel(Lifetime lifetime,
    [NotNull] HelpSystem helpSystem)
  {
    this.myHelpSystem = helpSystem;
    // Both properties start as true, so the warning is shown and enabled unless outside code
    // changes them. Both live as long as the given lifetime.
    IsVisibleProperty = new Property<bool>(lifetime, "LegacyTestSettingsWarningViewModel.IsVisibleProperty", true);
    IsEnabledProperty = new Property<bool>(lifetime, "LegacyTestSettingsWarningViewModel.IsEnabledProperty", true);
    this.WarningText =
      @"If you use a legacy test settings file (.testsettings), the old version of the test runner, which is not fully supported by dotCover, will be used to run tests. Coverage snapshots obtained this way will not have per-test data, and some features, like navigation to covering tests, will not be available when you analyze coverage results. We recommend you to specify tests settings in a .runsettings file.";
    // The CanExecute check reads IsEnabledProperty every time it is asked, so Learn More is usable
    // only while the option is enabled.
    this.LearnMore = new DelegateCommand(HandleLearnMoreCommand, () => IsEnabledProperty.Value);
  }

  public IProperty<bool> IsVisibleProperty { get; set; }
  public IProperty<bool> IsEnabledProperty { get; private set; }

  public string WarningText { get; private set; }

  public DelegateCommand LearnMore { get; private set; }

  private void HandleLearnMoreCommand()
  {
    // Opens the help system at the topic named by this id string.
    this.myHelpSystem.ShowHelp("What_is_Coverage_Snapshot");
  }
}
