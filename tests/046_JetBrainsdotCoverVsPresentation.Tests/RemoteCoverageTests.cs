/*
 * Checks the remote coverage options page and the status-bar icon. The page is built from the
 * solution container over the IDE's settings. Its view models for the server, the turned-off
 * warning and the deployment items write through to RemoteCoverageSettings as they change. OnOk
 * reports whether the entered values are accepted. The status-bar test sets a connection-status
 * property by hand and watches the icon add, retitle and remove its indicator, and open the
 * options dialog on double-click.
 */
using System.Linq;
using System.Windows.Input;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel;
using JetBrains.Util;
using Moq;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  [TestFixture]
  public class RemoteCoverageTests
  {
    /// <summary>The remote coverage options page, as the options dialog makes it over the IDE's settings while a solution
    /// is open.</summary>
    private static CustomSimpleOptionsPage OpenOptionsPage(VsCoverageIde ide)
    {
      // The page type is found by name in the assembly of RemoteCoverageServerStatusBarIcon.
      var pageType = typeof(RemoteCoverageServerStatusBarIcon).Assembly.GetType(
        "JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.RemoteCoverageSettingsOptionsPage");
      // The smart context must be in the container before Create, because the page reads and
      // writes settings through it.
      ide.SolutionContainer.Register(new OptionsSettingsSmartContext(ide.Settings));
      return (CustomSimpleOptionsPage) ide.SolutionContainer.Create(pageType);
    }

    [Test]
    public void ServerSettingsOfTheOptionsPageFollowTheSettingsAndWarnWhenTheServerInUseIsLeft()
    {
      using var ide = new VsCoverageIde("");
      // Settings start enabled with host build-agent and port 8888, which the page then treats as
      // the server in use.
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.Enabled, true);
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.IpAddressOrHostName, "build-agent");
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.Port, 8888);
      var page = OpenOptionsPage(ide);
      var server = page.Options.OfType<RemoteCoverageServerSettingsViewModel>().Single();
      var warning = page.Options.OfType<RemoteCoverageServerTurnedOffWarningViewModel>().Single();
      // The port is edited as text, so 8888 shows as "8888".
      Assert.That(server.Port.Value, Is.EqualTo("8888"));
      Assert.That(warning.IsVisibleProperty.Value, Is.False);
      Assert.That(warning.WarningText, Does.Contain("net.tcp://build-agent:8888"));

      // Leaving the configured server for port 9999 shows the warning; going back to 8888 hides it
      // again.
      server.Port.Value = "9999";
      Assert.That(ide.Settings.GetValue((RemoteCoverageSettings s) => s.Port), Is.EqualTo(9999));
      Assert.That(warning.IsVisibleProperty.Value, Is.True);
      server.Port.Value = "8888";
      Assert.That(warning.IsVisibleProperty.Value, Is.False);

      // Text that is not a number stores port 0, disables the connection test and makes OnOk
      // refuse the page.
      server.Port.Value = "not a port";
      Assert.That(ide.Settings.GetValue((RemoteCoverageSettings s) => s.Port), Is.EqualTo(0));
      Assert.That(server.TestConnectionCommand.CanExecute(null), Is.False);
      Assert.That(page.OnOk(), Is.False);

      server.Port.Value = "8888";
      Assert.That(server.TestConnectionCommand.CanExecute(null), Is.True);
      Assert.That(page.OnOk(), Is.True);
    }

    [Test]
    public void DeploymentItemsOfThePageAreSavedWithoutBlankRowsAndARelativePathIsRefused()
    {
      using var ide = new VsCoverageIde("");
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.Enabled, true);
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.IpAddressOrHostName, "build-agent");
      ide.Settings.SetValue((RemoteCoverageSettings s) => s.Port, 8888);
      var page = OpenOptionsPage(ide);
      var deployment = page.Options.OfType<DeploymentSettingsViewModel>().Single();
      // The page starts with one blank row.
      Assert.That(deployment.DeploymentItems.Select(item => item.SourcePath), Is.EqualTo(new[] {""}));

      deployment.DeploymentItems[0].SourcePath = "/data/fixtures";
      // The added row is blank, so only the row with a path is saved.
      deployment.AddItemCommand.Execute(null);
      // Saved items are read back from the settings through RemoteCoverageSettingsHelper, not from
      // the view model.
      Assert.That(RemoteCoverageSettingsHelper.GetDeploymentItems(ide.Settings).Values.Select(item => item.SourceDirectoryPath.FullPath),
        Is.EqualTo(new[] {"/data/fixtures"}));
      Assert.That(page.OnOk(), Is.True);

      // "relative/tools" has no root, so OnOk refuses the page.
      deployment.DeploymentItems[1].SourcePath = "relative/tools";
      Assert.That(page.OnOk(), Is.False);
      deployment.DeploymentItems[1].RemoveItemCommand.Execute(null);
      // After the second row is removed, only the item keyed 0 remains.
      Assert.That(RemoteCoverageSettingsHelper.GetDeploymentItems(ide.Settings).Keys, Is.EqualTo(new[] {0}));
      Assert.That(page.OnOk(), Is.True);
    }

    [Test]
    public void StatusBarShowsTheServerConnectionWhileRemoteCoverageIsConfiguredAndOpensItsOptions()
    {
      using var ide = new VsCoverageIde("");
      // The status starts at NotConfigured, and the test changes it by hand.
      var status = new Property<RemoteCoverageServerConnectionStatus>("status", RemoteCoverageServerConnectionStatus.NotConfigured);
      var provider = Mock.Of<IRemoteCoverageServerConnectionStatusProvider>(p => p.ConnectionStatus == status);
      var statusBar = Mock.Of<IStatusBar>();
      var options = new Mock<IOptionsDialogViewOwner>();
      ide.Shell.Register(provider).Register(statusBar).Register(options.Object);
      // Asking for the component creates the icon, which then follows the status.
      ide.Shell.GetComponents<RemoteCoverageServerStatusBarIcon>();
      // With nothing to wait for, the dispatcher runs for a fixed 200 ms before the test checks
      // that no indicator was added.
      JetBrains.Threading.JetDispatcher.Run(System.TimeSpan.FromMilliseconds(200));
      Assert.That(statusBar.Indicators, Is.Empty);

      status.Value = RemoteCoverageServerConnectionStatus.Disconnected;
      VsCoverageIde.RunUntil(() => statusBar.Indicators.Count == 1);
      var indicator = statusBar.Indicators.Single();
      Assert.That(((IconAndTooltipAutomation) indicator.Content.Value).Tooltip.Text, Is.EqualTo("Not connected to Remote Coverage Server"));
      status.Value = RemoteCoverageServerConnectionStatus.Connected;
      // The same indicator is kept; only its tooltip changes with the status.
      VsCoverageIde.RunUntil(() => ((IconAndTooltipAutomation) indicator.Content.Value).Tooltip.Text == "Connected to Remote Coverage Server");

      indicator.DoubleClick.Fire();
      // A double-click opens the options dialog modally at the page with id
      // "dotCoverRemoteCoverage".
      options.Verify(o => o.Show(WindowModality.Modal, "dotCoverRemoteCoverage"));
      status.Value = RemoteCoverageServerConnectionStatus.NotConfigured;
      // Going back to NotConfigured removes the indicator.
      VsCoverageIde.RunUntil(() => statusBar.Indicators.Count == 0);
    }
  }
}
