/*
 * Builds the Remote Coverage page of the options dialog and checks its values before they are
 * saved. The constructor reads the enabled flag and the combined server address as live
 * properties, then lays out three headed groups of custom options, and the server and deployment
 * groups are enabled only while remote coverage is on. If the page opens with remote coverage
 * already on, it also adds a warning that becomes visible when that server would be dropped on
 * save. OnOk rejects an empty address or a bad deployment path while remote coverage is enabled,
 * and otherwise defers to the base page.
 */
using System;
using System.Linq;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.ConsoleTools.Product;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options
{
  [OptionsPage(PageId, "Remote Coverage", typeof(RemoteCoveragePrivateThemedIcons.RemoteCoverageOptions), ParentId = "dotCover", Sequence = 4.0, HelpKeyword = "Reference__Options__dotCover__Remote_Coverage")]
  internal class RemoteCoverageSettingsOptionsPage: CustomSimpleOptionsPage
  {
    public const string PageId = "dotCoverRemoteCoverage";

    /// <summary>
    /// Live view of the enabled setting; it drives the warning, the enabled state of two option
    /// groups and the checks in OnOk.
    /// </summary>
    private readonly IProperty<bool> myRemoteCoverageEnabled;
    /// <summary>
    /// Server address built by the helper from the stored host and port; it is compared with the
    /// address captured when the page opened.
    /// </summary>
    private readonly IProperty<string> myServerAddress;

    public RemoteCoverageSettingsOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext
      , IRemoteCoverageServerAddressChecker remoteCoverageServerAddressChecker
      , IConsoleToolsPackageProvider consoleToolsPackageProvider
      , UITaskExecutorSwitchingImplementation uiTaskExecutor
      , HelpSystem helpSystem)
      : base(lifetime, optionsSettingsSmartContext)
    {
      myRemoteCoverageEnabled = OptionsSettingsSmartContext.GetValueProperty(lifetime, (RemoteCoverageSettings s) => s.Enabled);
      myServerAddress = RemoteCoverageSettingsHelper.GetRemoteCoverageServerAddressProperty(lifetime, OptionsSettingsSmartContext);

      // The warning only applies when a server was in use at page open, so it is never added if
      // remote coverage started out disabled.
      if (myRemoteCoverageEnabled.Value)
      {
        var activeServerTurnedOff = new Property<bool>(lifetime, "RemoteCoverageSettingsOptionsPage.ActiveServerTurnedOff");
        // Snapshot taken at page open; later edits are compared with this value, not with each
        // other.
        var activeServerAddress = myServerAddress.Value;
        Action updateActiveServerTurnedOff = () =>
          {
            // True once the user turns remote coverage off or changes the address; changing the
            // port and then setting it back, with the flag still on, makes it false again and
            // hides the warning.
            activeServerTurnedOff.Value = !myRemoteCoverageEnabled.Value || myServerAddress.Value != activeServerAddress;
          };
        // Both properties trigger the same recomputation, so either edit updates the warning; the
        // subscriptions end with the page lifetime.
        myRemoteCoverageEnabled.Change.Advise_NoAcknowledgement(lifetime, updateActiveServerTurnedOff);
        myServerAddress.Change.Advise_NoAcknowledgement(lifetime, updateActiveServerTurnedOff);

        var warningViewModel = new RemoteCoverageServerTurnedOffWarningViewModel(lifetime, $"You are going to stop using Remote Coverage Server running on {activeServerAddress}. If you press \"Save\" all Coverage Results opened remotely, if any, will be lost");
        var warningOption = AddCustomOption(warningViewModel);
        // The identity converter shows the warning exactly when the flag is true.
        AddBinding(warningOption, BindingStyle.IsVisibleProperty, activeServerTurnedOff, x => x);
      }

      AddHeader("General Settings", null);
      var remoteCoverageInfoOption = AddCustomOption(new RemoteCoverageInfoViewModel(helpSystem, consoleToolsPackageProvider, uiTaskExecutor));
      var remoteCoverageEnabledOption = AddBoolOption(myRemoteCoverageEnabled, "_Cover Unit Tests remotely");
      // Indent level 1 places these options under the header added just before them.
      SetIndent(remoteCoverageInfoOption, 1);
      SetIndent(remoteCoverageEnabledOption, 1);

      AddHeader("Server Settings", null);
      var remoteCoverageServerSettingsOption = AddCustomOption(new RemoteCoverageServerSettingsViewModel(lifetime, optionsSettingsSmartContext, remoteCoverageServerAddressChecker, uiTaskExecutor));
      SetIndent(remoteCoverageServerSettingsOption, 1);
      // The server group stays visible but is disabled while the enabled flag is false; the
      // deployment group below follows the same rule.
      AddBinding(remoteCoverageServerSettingsOption, BindingStyle.IsEnabledProperty, myRemoteCoverageEnabled, x => x);

      AddHeader("Deployment Settings", null);
      var deploymentSettingsOption = AddCustomOption(new DeploymentSettingsViewModel(lifetime, optionsSettingsSmartContext));
      SetIndent(deploymentSettingsOption, 1);
      AddBinding(deploymentSettingsOption, BindingStyle.IsEnabledProperty, myRemoteCoverageEnabled, x => x);
    }

    /// <summary>
    /// Validation runs only while remote coverage is enabled; when it is disabled, any address or
    /// paths are saved as they are.
    /// </summary>
    public override bool OnOk()
    {
      if (myRemoteCoverageEnabled.Value)
      {
        if (string.IsNullOrEmpty(myServerAddress.Value))
        {
          JetBrains.Util.MessageBox.ShowError("Remote Coverage Server address is incorrect");
          // Returning false here skips base.OnOk, so nothing on the page is committed.
          return false;
        }

        var deploymentItems = RemoteCoverageSettingsHelper.GetDeploymentItems(OptionsSettingsSmartContext).Values;
        // A single empty or relative source path, such as bin\Debug, fails the whole page.
        if (deploymentItems.Any(item => item.SourceDirectoryPath.IsEmpty || ! item.SourceDirectoryPath.IsAbsolute))
        {
          JetBrains.Util.MessageBox.ShowError("Some of the Remote Coverage Server's deployment paths are incorrect or not absolute");
          return false;
        }
      }

      return base.OnOk();
    }
  }
}
