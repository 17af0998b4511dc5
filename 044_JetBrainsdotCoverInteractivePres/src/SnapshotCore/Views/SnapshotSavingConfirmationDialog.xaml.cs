/*
 * Code-behind for the modal snapshot-saving confirmation window, which is bound to its presenter
 * as DataContext. The presenter decides when the window closes, and when the presenter is not
 * cancelable the close button and Alt+F4 are suppressed.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.Controls;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;
using JetBrains.UI.Extensions;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views
{
  public partial class SnapshotSavingConfirmationDialog
  {
    private readonly ISnapshotSavingConfirmationDialogPresenter myPresenter;

    public SnapshotSavingConfirmationDialog(ISnapshotSavingConfirmationDialogPresenter presenter)
    {
      InitializeComponent();

      myPresenter = presenter;

      this.WhenLoaded(lifetime =>
      {
        // The subscription lives only while the window is loaded, and a close request sets
        // DialogResult, which ends ShowDialog.
        presenter.CloseRequested.Advise(lifetime, () => DialogResult = true);
      });

      this.HideIcon();

      if (!presenter.IsCancelable)
      {
        this.DisableCloseButton();
      }

      DataContext = presenter;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Alt+F4 arrives as Key.System with F4 in SystemKey.
      if (!myPresenter.IsCancelable && 
          e.Key == Key.System && 
          e.SystemKey == Key.F4)
      {
        e.Handled = true;
        return;
      }
      base.OnKeyDown(e);
    }
  }
}
