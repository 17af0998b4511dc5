/*
 * Model of the save confirmation dialog: a message, an image, a cancelable flag, three choice
 * commands, a nullable result and a signal asking for the dialog to close.
 */
using System.Windows.Input;
using System.Windows.Media;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface
{
  public interface ISnapshotSavingConfirmationDialogPresenter
  {
    string Message { get; }
    ImageSource Image { get; }
    bool IsCancelable { get; }

    ICommand SaveSnapshot { get; }
    ICommand DoNotSaveSnapshot { get; }
    ICommand NeverSaveSnapshots { get; }
    SnapshotSavingConfirmationResult? Result { get; }

    ISimpleSignal CloseRequested { get; }
  }
}
