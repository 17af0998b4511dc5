using System;
using System.Windows;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Help;
using JetBrains.Collections.Viewable;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Threading;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;
using JetBrains.UI.Settings;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  [ShellComponent]
  internal class WpfDialogHost
  {
    public WpfDialogHost(Lifetime lifetime,
                         [NotNull] UIAutomationInteractionModel model,
                         [NotNull] Lazy<IUIApplication> uiApp,
                         [NotNull] Lazy<ShowDialogs> showDialogs,
                         [NotNull] Lazy<HelpSystem> helpSystem)
    {
      model.ActiveDialogs.AdviseAddRemove(lifetime, (addRemove, i, dialog) =>
      {
        if (addRemove == AddRemove.Add)
        {
          if (dialog == null)
            return;

          if (!dialog.IsBound)
          {
            BeControlProtocolExtensions.BindToLocalProtocol(dialog, lifetime, uiApp.Value.ShellLocks);
          }

          WindowModality modality;
          switch (dialog.Modality)
          {
            case DialogModality.Application:
              modality = WindowModality.Application;
              break;
            case DialogModality.None:
              modality = WindowModality.None;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }

          showDialogs.Value
            .ShowDialogWithGuardedCreation(lifetime, modality,
              (lifeDef, owner) => {

                  var dialogLifetime = lifeDef.Lifetime;
                  var view = DialogViewControl.GetDialog(dialogLifetime, dialog, uiApp.Value.Theming);

                  // Remove the dialog from the model when it is closing.  Don't rely on a callback from the WPF side, as we
                  // might close the dialog interactively without the model prompting us.
                  dialogLifetime.OnTermination(() =>
                                               {
                                                 JetDispatcher.CurrentDispatcher.BeginInvoke("BeDialog.Closing", () =>
                                                 {
                                                   // The dialog is actually closing. Remove from the model.
                                                   model.ActiveDialogs.Remove(dialog);
                                                 });
                                               });
                  uiApp.Value.WindowBranding.SetIconAndCaption(view, dialog.Title ?? string.Empty);
                  switch (dialog.ControlBox)
                  {
                    case BeDialogControlBox.None:
                      WindowStyles.SetCanMinimize(view, false);
                      WindowStyles.SetCanMaximize(view, false);
                      break;
                    case BeDialogControlBox.CloseOnly:
                      WindowStyles.SetCanMaximize(view, false);
                      WindowStyles.SetCanMinimize(view, false);
                      break;
                    case BeDialogControlBox.MinimizeAndClose:
                      WindowStyles.SetCanMaximize(view, false);
                      break;
                    case BeDialogControlBox.Full:
                      break;
                    default:
                      throw new ArgumentOutOfRangeException();
                  }

                  if (!string.IsNullOrEmpty(dialog.HelpTopicId.Value))
                  {
                    IWindowBrandingEx.SetHelpButton(helpSystem.Value, view, dialog.HelpTopicId.Value);
                  }

                  if (dialog.LayoutPersistenceMode != DialogLayoutPersistenceMode.None)
                  {
                    PersistLayout(dialogLifetime, uiApp.Value.Settings, owner, dialog, view);
                  }
                  else
                  {
                    view.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                  }

                  return view;
                });
        }
      });
    }

    /// <summary>
    /// Restores layout settings from the settings store and sets up automatic layout save behaviour to write
    /// layout settings back when the window closes.
    /// </summary>
    /// <remarks>
    /// Restores window position, size and maximised state from the last time the dialog was closed.
    /// Position is the restore state position, and if the window was closed while maximised, the restore
    /// state position will restore the window to the same size and position, but un-maximised
    /// </remarks>
    /// <param name="lt">A lifetime that determines how long the automatic save will work for</param>
    /// <param name="settingsStore">The store to save values to</param>
    /// <param name="ownerWindow">The owner of the dialog</param>
    /// <param name="dialog">The dialog model to retrieve layout ID from</param>
    /// <param name="view">The view to save/layout</param>
    private static void PersistLayout(Lifetime lt, [NotNull] ISettingsStore settingsStore,
      [NotNull] System.Windows.Forms.IWin32Window ownerWindow, [NotNull] BeDialog dialog, [NotNull] Window view)
    {
      var layoutId = dialog.ControlId.Value;
      if (string.IsNullOrWhiteSpace(layoutId))
        return;

      // The lifetime is passed on as an OuterLifetime.
      var dialogPositionLifetime = new SaveWindowPositionAutomation(lt, layoutId, ownerWindow,
        settingsStore);

      // This is important. If we're remembering dialog size, our recommendation is to let the dialog size change
      // naturally when the content changes. However, a remember window size behaviour needs to know how the window got
      // its size. Setting SizeToContent to Manual forces the ContainerBehaviour (e.g. a dialog or an editor window)
      // to threat the Width and Height as values that need to be remembered. We'll set this manually again when
      // restoring the installed size, i.e. if there's a corresponding entry in the settings store for this dialog.
      if (dialog.LayoutPersistenceMode == DialogLayoutPersistenceMode.WidthAndHeight
          && SaveWindowPositionBehavior.IsPositionSavedInSettings(dialogPositionLifetime))
      {
        view.SizeToContent = SizeToContent.Manual;
      }

      SaveWindowPositionBehavior.SetValue(view, dialogPositionLifetime);
    }
  }
}
