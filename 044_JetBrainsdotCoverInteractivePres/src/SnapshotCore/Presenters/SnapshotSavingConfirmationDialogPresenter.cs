/*
 * Holds the state of the save-before-closing dialog: its message, a question icon, whether it may
 * be cancelled, and three commands. Each command records its choice in Result and then fires
 * CloseRequested. Result stays null when the dialog is closed any other way, which the caller
 * treats as escaping.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JetBrains.Application.UI.Commands;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters
{
  internal class SnapshotSavingConfirmationDialogPresenter : ISnapshotSavingConfirmationDialogPresenter
  {
    public SnapshotSavingConfirmationDialogPresenter(string message, bool isCancelable)
    {
      Message = message;
      // Converts the system question icon into a WPF image source at its native size.
      Image = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
      IsCancelable = isCancelable;

      SaveSnapshot = new DelegateCommand(SaveSnapshotCommandHandler);
      DoNotSaveSnapshot = new DelegateCommand(DoNotSaveSnapshotCommandHandler);
      NeverSaveSnapshots = new DelegateCommand(NeverSaveSnapshotsCommandHandler);

      // Created without a lifetime, unlike the signals in the other presenters.
      CloseRequested = new SimpleSignal(nameof(SnapshotSavingConfirmationDialogPresenter) + ".CloseRequested");
    }

    /// <summary>
    /// Result is set before CloseRequested fires, so the caller sees the choice once the dialog
    /// closes.
    /// </summary>
    private void SaveSnapshotCommandHandler()
    {
      Result = SnapshotSavingConfirmationResult.SaveSnapshot;
      CloseRequested.Fire();
    }

    private void DoNotSaveSnapshotCommandHandler()
    {
      Result = SnapshotSavingConfirmationResult.DoNotSaveSnaphost;
      CloseRequested.Fire();
    }

    private void NeverSaveSnapshotsCommandHandler()
    {
      Result = SnapshotSavingConfirmationResult.NeverSaveSnaphots;
      CloseRequested.Fire();
    }

    public string Message { get; private set; }
    public ImageSource Image { get; private set; }
    public bool IsCancelable { get; private set; }

    public ICommand SaveSnapshot { get; private set; }
    public ICommand DoNotSaveSnapshot { get; private set; }
    public ICommand NeverSaveSnapshots { get; private set; }

    public SnapshotSavingConfirmationResult? Result { get; private set; }
    public ISimpleSignal CloseRequested { get; private set; }
  }
}
