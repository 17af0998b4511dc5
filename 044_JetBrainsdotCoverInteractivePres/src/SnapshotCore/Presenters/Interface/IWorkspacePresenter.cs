/*
 * Workspace presenter with a display name and its change signal, close confirmation and a
 * pre-close hook. It also exposes an observable view mode, an activation signal, a communication
 * issue notification property and data rules.
 */
using System.Collections.Generic;
using JetBrains.Application.DataContext;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IWorkspacePresenter
  {
    string PresentableName { get; }
    ISimpleSignal PresentableNameChanged { get; }

    bool ConfirmClosing();
    void OnBeforeClosed();

    IProperty<SnapshotViewMode> ViewMode { get; }
    ISimpleSignal ActivationRequested { get; }

    IProperty<Notification> CommunicationIssueNotification { get; }

    IEnumerable<IDataRule> GetDataRules();
  }
}
