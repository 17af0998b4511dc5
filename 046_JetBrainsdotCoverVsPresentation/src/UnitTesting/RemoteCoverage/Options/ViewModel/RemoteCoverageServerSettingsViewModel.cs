/*
 * Backs the server settings block: a host and a port edited as live settings, plus a command that
 * tests whether a server answers at the combined address. The port setting is an integer, so a
 * string property mirrors it through a two-way binding for text input. The test command can run
 * only when the address is non-empty and no test is running, and a change to either of those makes
 * the command re-query its state. A test runs the address checker in a non-cancelable task and
 * reports the outcome in a message box.
 */
using System.Globalization;
using System.Windows.Input;
using JetBrains.Application.Progress;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage.Options.ViewModel
{
  public class RemoteCoverageServerSettingsViewModel: AAutomation,
    IOptionCanBeVisible, IOptionCanBeEnabled
  {
    private readonly IRemoteCoverageServerAddressChecker myRemoteCoverageServerAddressChecker;
    private readonly UITaskExecutorSwitchingImplementation myUiTaskExecutor;
    private readonly IProperty<string> myServerAddress;
    private readonly IProperty<bool> myConnectionTestIsInProgress;

    public RemoteCoverageServerSettingsViewModel(Lifetime lifetime, IContextBoundSettingsStoreLive settingsStoreLive
      , IRemoteCoverageServerAddressChecker remoteCoverageServerAddressChecker
      , UITaskExecutorSwitchingImplementation uiTaskExecutor)
    {
      myRemoteCoverageServerAddressChecker = remoteCoverageServerAddressChecker;
      myUiTaskExecutor = uiTaskExecutor;

      IpAddressOrHostname = settingsStoreLive.GetValueProperty(lifetime, (RemoteCoverageSettings key) => key.IpAddressOrHostName);
      // The integer port setting is not exposed; the view edits the string Port property below.
      var portProperty = settingsStoreLive.GetValueProperty(lifetime, (RemoteCoverageSettings key) => key.Port);

      Port = new Property<string>(lifetime, "RemoteCoverageServerSettingsViewModel.Port");
      // Values are formatted with the invariant culture, and text that does not parse as an int,
      // such as "80a" or an empty box, writes 0 to the setting.
      PropertyBinding.CreateBidirectional(lifetime,
        portProperty, Port,
        intValue => intValue.ToString(CultureInfo.InvariantCulture),
        stringValue =>
        {
          int intValue;
          return int.TryParse(stringValue, out intValue) ? intValue : 0;
        });

      IsVisibleProperty = new Property<bool>(lifetime, "RemoteCoverageServerSettingsViewModel.IsVisibleProperty", true);
      IsEnabledProperty = new Property<bool>(lifetime, "RemoteCoverageServerSettingsViewModel.IsVisibleProperty", true);

      var testConnectionCommand = new DelegateCommand(TestConnectionCommandHandler, TestConnectionCommandCanExecutePredicate);
      TestConnectionCommand = testConnectionCommand;

      // Built from the same host and port properties, so edits in this block update the address
      // immediately.
      myServerAddress = RemoteCoverageSettingsHelper.GetRemoteCoverageServerAddressProperty(lifetime, IpAddressOrHostname, portProperty);
      // Re-evaluates whether the command can run whenever the address changes, for example
      // enabling it once a host is typed.
      myServerAddress.Change.Advise(lifetime, args => testConnectionCommand.RaiseCanExecuteChanged());

      myConnectionTestIsInProgress = new Property<bool>(lifetime, "RemoteCoverageServerSettingsViewModel.ConnectionTestIsInProgress");
      myConnectionTestIsInProgress.Change.Advise(lifetime, args => testConnectionCommand.RaiseCanExecuteChanged());
    }


    public IProperty<string> IpAddressOrHostname { get; private set; }

    public IProperty<string> Port { get; private set; }

    public ICommand TestConnectionCommand { get; private set; }

    public IProperty<bool> IsVisibleProperty { get; set; }

    public IProperty<bool> IsEnabledProperty { get; private set; }


    private void TestConnectionCommandHandler()
    {
      var serverAddress = myServerAddress.Value;
      if (string.IsNullOrEmpty(serverAddress))
      {
        // This also covers direct calls; the predicate already disables the command when the
        // address is empty.
        return;
      }

      // Disables the command for the length of the test through the change subscription set up in
      // the constructor.
      myConnectionTestIsInProgress.Value = true;

      var connectionEstablished = false;
      string errorMessage = null;

      myUiTaskExecutor.CreateExecutor(TaskThreadAffinity.UIThread, null).ExecuteTask(
        "Test Connection",
        TaskCancelable.No,
        progress =>
        {
          progress.CurrentItemText = $"Connecting to {serverAddress}";
          // The checker reports success through its return value and can supply a reason through
          // errorMessage.
          connectionEstablished = myRemoteCoverageServerAddressChecker.CheckServerAddress(serverAddress, out errorMessage);
        }
      );

      myConnectionTestIsInProgress.Value = false;

      if (connectionEstablished)
      {
        MessageBox.ShowInfo("Connection established");
        return;
      }

      // A failure without a reason gets the generic message.
      if (string.IsNullOrEmpty(errorMessage))
      {
        MessageBox.ShowError("Connection failed");
        return;
      }

      MessageBox.ShowError($"Connection failed:\n{errorMessage}");
    }

    private bool TestConnectionCommandCanExecutePredicate()
    {
      return !string.IsNullOrEmpty(myServerAddress.Value) && !myConnectionTestIsInProgress.Value;
    }
  }
}
