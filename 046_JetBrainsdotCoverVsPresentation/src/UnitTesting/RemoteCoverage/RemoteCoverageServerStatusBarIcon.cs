/*
 * Shows a status-bar indicator for the remote coverage server connection and keeps it in step with
 * the connection status. The constructor subscribes to status changes and to the indicator's
 * tooltip and double-click events, then runs one update itself. Each update is queued through
 * IThreading; it removes the indicator while the status is NotConfigured, and otherwise sets the
 * icon content and adds the indicator if it is not already there. Tooltip text and icon both come
 * from the status value read at the moment they are built, and a double-click opens the remote
 * coverage options page.
 */
using System;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.StdApplicationUI.StatusBars;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.RemoteCoverage
{
  /// <summary>
  /// Created as a shell component, so every subscription made in the constructor ends with the
  /// injected lifetime.
  /// </summary>
  [ShellComponent]
  public class RemoteCoverageServerStatusBarIcon
  {
    private readonly Lifetime myLifetime;

    [NotNull] private readonly IRemoteCoverageServerConnectionStatusProvider myRemoteCoverageServerConnectionStatusProvider;

    [NotNull] private readonly IStatusBar myStatusBar;

    [NotNull] private readonly IOptionsDialogViewOwner myOptionsDialogOwner;

    [NotNull] private readonly IThreading myThreading;

    /// <summary>
    /// A single indicator instance is reused: updates change its content and add it to or remove it
    /// from the status bar, and never replace it.
    /// </summary>
    private readonly JetStatusBarIndicator myStatusBarIndicator;

    public RemoteCoverageServerStatusBarIcon(
      [NotNull] Lifetime lifetime, 
      [NotNull] IRemoteCoverageServerConnectionStatusProvider remoteCoverageServerConnectionStatusProvider, 
      [NotNull] IStatusBar statusBar, 
      [NotNull] IOptionsDialogViewOwner optionsDialogOwner,
      [NotNull] IThreading threading)
    {
      myLifetime = lifetime;
      // Every dependency except the lifetime is checked and rejected with ArgumentNullException.
      myRemoteCoverageServerConnectionStatusProvider = remoteCoverageServerConnectionStatusProvider ?? throw new ArgumentNullException(nameof(remoteCoverageServerConnectionStatusProvider));
      myStatusBar = statusBar ?? throw new ArgumentNullException(nameof(statusBar));
      myOptionsDialogOwner = optionsDialogOwner ?? throw new ArgumentNullException(nameof(optionsDialogOwner));
      myThreading = threading ?? throw new ArgumentNullException(nameof(threading));
      // Each status change only queues an update; the handler ignores the event arguments and
      // rereads the current status later.
      myRemoteCoverageServerConnectionStatusProvider.ConnectionStatus.Change.Advise_NoAcknowledgement(lifetime, args => UpdateIndicator());
      myStatusBarIndicator = new JetStatusBarIndicator(lifetime);
      // The tooltip is rebuilt from the current status each time the indicator asks for it.
      myStatusBarIndicator.TooltipRequested.Advise_Out(myLifetime, GetTooltip);
      myStatusBarIndicator.DoubleClick.Advise(myLifetime, ShowRemoteCoverageOptions);
      // Applies the status that already holds at construction, so the indicator is right before
      // the first change event arrives.
      UpdateIndicator();
    }

    private void UpdateIndicator()
    {
      // The queued work reads the status when it runs, not when it was queued, so several quick
      // changes all end in the latest state.
      myThreading.Queue(myLifetime, nameof(RemoteCoverageServerStatusBarIcon) + "." + nameof(UpdateIndicator), () =>
      {
        // NotConfigured hides the indicator, and the Contains check makes repeated removals
        // harmless.
        if (myRemoteCoverageServerConnectionStatusProvider.ConnectionStatus.Value == RemoteCoverageServerConnectionStatus.NotConfigured)
        {
          if (myStatusBar.Indicators.Contains(myStatusBarIndicator))
          {
            myStatusBar.Indicators.Remove(myStatusBarIndicator);
          }
          return;
        }
        // Content is set before the add, so the indicator appears with its icon already in place.
        myStatusBarIndicator.Content.Value = GetContent();
        // Without this check every status change would add the same indicator again.
        if (!myStatusBar.Indicators.Contains(myStatusBarIndicator))
        {
          myStatusBar.Indicators.Add(myStatusBarIndicator);
        }
      });
    }

    [CanBeNull]
    private IAutomation GetContent()
    {
      // Builds the tooltip first; its text is wrapped together with the status icon.
      var tooltip = GetTooltip().RichText;
      switch(myRemoteCoverageServerConnectionStatusProvider.ConnectionStatus.Value)
      {
        case RemoteCoverageServerConnectionStatus.NotConfigured:
          // UpdateIndicator returns before it calls GetContent for NotConfigured, so this null is
          // only a fallback.
          return null;
        case RemoteCoverageServerConnectionStatus.Connected:
          return IconAndTooltipAutomation.Create<RemoteCoveragePrivateThemedIcons.RemoteCoverageConnected>(tooltip);
        case RemoteCoverageServerConnectionStatus.Disconnected:
          return IconAndTooltipAutomation.Create<RemoteCoveragePrivateThemedIcons.RemoteCoverageDisconnected>(tooltip);
        case RemoteCoverageServerConnectionStatus.Connecting:
          return IconAndTooltipAutomation.Create<RemoteCoveragePrivateThemedIcons.RemoteCoverageConnecting>(tooltip);
        default:
          // Any status value outside the four handled ones throws instead of showing a wrong icon.
          throw new ApplicationException("Unknown connection status");
      }
    }

    [NotNull]
    private RichTextBlock GetTooltip()
    {
      var tooltip = new RichTextBlock();
      // NotConfigured leaves the block empty, and any unknown status throws; case order does not
      // change the result.
      switch (myRemoteCoverageServerConnectionStatusProvider.ConnectionStatus.Value)
      {
        case RemoteCoverageServerConnectionStatus.Connected:
          tooltip.AddLines(new RichTextBlock {"Connected to Remote Coverage Server"});
          break;
        case RemoteCoverageServerConnectionStatus.Disconnected:
          tooltip.AddLines(new RichTextBlock {"Not connected to Remote Coverage Server"});
          break;
        case RemoteCoverageServerConnectionStatus.Connecting:
          tooltip.AddLines(new RichTextBlock {"Connecting to Remote Coverage Server..."});
          break;
        default:
          throw new ApplicationException("Unknown connection status");
        case RemoteCoverageServerConnectionStatus.NotConfigured:
          break;
      }
      return tooltip;
    }

    private void ShowRemoteCoverageOptions()
    {
      // Opens the options dialog modally on the page with id "dotCoverRemoteCoverage".
      myOptionsDialogOwner.Show(WindowModality.Modal, "dotCoverRemoteCoverage");
    }
  }
}
