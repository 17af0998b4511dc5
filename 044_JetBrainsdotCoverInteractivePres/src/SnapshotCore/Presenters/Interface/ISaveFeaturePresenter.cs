/*
 * Saves snapshots and takes part in workspace closing. A signal requests saving of the snapshot
 * settings, and the dialogs, including the save confirmation, are passed in as write-only
 * delegates.
 */
using System;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface ISaveFeaturePresenter : IDataRulesProvidingFeaturePresenter, IWorkspaceCloseHandler
  {
    void SaveSnapshot();

    ISimpleSignal SnapshotSettingsSaveRequested { get; }

    Func<string, bool> ShowYesNoDialog { set; }
    Action<string> ShowErrorDialog { set; }
    Action<ISnapshotSavingConfirmationDialogPresenter> ShowSnapshotSavingConfirmationDialog { set; }
  }
}
