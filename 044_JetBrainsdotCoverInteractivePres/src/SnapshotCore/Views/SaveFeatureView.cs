/*
 * Connects a save-feature presenter to concrete UI by assigning its error, yes/no and
 * snapshot-saving confirmation callbacks when the component is constructed.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.Lifetimes;
using JetBrains.UI.StdApplicationUI;
using JetBrains.Util;

namespace JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views
{
  [SnapshotPresentationComponent]
  internal class SaveFeatureView
  {
    public SaveFeatureView(Lifetime lifetime, [NotNull] ISaveFeaturePresenter presenter,
      [NotNull] Application.UI.Components.IUIApplication environment)
    {
      // Both arguments are checked before any callback is assigned, so a failure leaves the
      // presenter untouched.
      if (presenter == null)
      {
        throw new ArgumentNullException(nameof(presenter));
      }

      if (environment == null)
      {
        throw new ArgumentNullException(nameof(environment));
      }

      // Message boxes get an empty caption, so only the message text is shown.
      presenter.ShowErrorDialog = message => MessageBox.ShowError(message, "");
      presenter.ShowYesNoDialog = message => MessageBox.ShowYesNo(message, "");

      // The confirmation dialog is modal, is titled with the product display name and is owned by
      // the main window's active window.
      presenter.ShowSnapshotSavingConfirmationDialog = dialogPresenter =>
      {
        var snapshotSavingConfirmationDialog = new SnapshotSavingConfirmationDialog(dialogPresenter)
        {
          Title = environment.WindowBranding.ProductDisplayName,
        };

        snapshotSavingConfirmationDialog.ShowDialog(environment.MainWindow.TryGetActiveWindow());
      };
    }
  }
}
