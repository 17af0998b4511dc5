/*
 * Mirrors the cache notifier's header, description and progress in a tool-window form that appears
 * without taking the focus. The constructor subscribes to changes in the three content values,
 * which rewrite the labels and the bar. It also subscribes to the popup-visible flag and the
 * application-active flag, which show or hide the form. Both updates also run once at the end, so
 * the first state matches the notifier before any change arrives. When the lifetime ends, the form
 * is disposed.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.Lifetimes;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Environment.PsiCacheNotifier
{
  /// <summary>
  /// The cache notifier's popup over the main window, for when the status bar is hidden: its header, description and
  /// progress bar, kept up to date; it shows while the notifier says the popup is visible and the application is active,
  /// without taking the focus, and is gone with its lifetime.
  /// </summary>
  public sealed class CacheNotifierPopup : Form
  {
    private readonly PsiCacheNotifierUi myNotifier;
    /// <summary>
    /// This may be null; Show then opens the form with no owner.
    /// </summary>
    private readonly IWin32Window myOwner;
    private readonly Label myHeader = new Label {Dock = DockStyle.Top, AutoSize = true, Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold)};
    private readonly Label myDescription = new Label {Dock = DockStyle.Top, AutoSize = true};
    private readonly ProgressBar myProgress = new ProgressBar {Dock = DockStyle.Bottom, Minimum = 0, Maximum = 100};

    public CacheNotifierPopup([NotNull] Lifetime lifetime, [NotNull] PsiCacheNotifierUi notifier, [NotNull] ITheming theming,
      [CanBeNull] IWin32Window owner, [NotNull] IShellLocks locks, [NotNull] IIsApplicationActiveState isApplicationActiveState,
      [NotNull] PopupWindowManager popupWindowManager, [NotNull] ITheming themingForColors,
      [NotNull] IMainWindowPopupWindowContext mainWindowPopupWindowContext, [NotNull] IWindowsHookManager windowsHookManager)
    {
      myNotifier = notifier;
      myOwner = owner;
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(360, 70);
      Padding = new Padding(8);
      // WinForms docks the last-added control first, so the progress bar takes the bottom, then
      // the header takes the top, and the description docks beneath the header. Changing this add
      // order changes the layout.
      Controls.Add(myDescription);
      Controls.Add(myHeader);
      Controls.Add(myProgress);

      notifier.HeaderUi.Change.Advise(lifetime, _ => UpdateContent());
      notifier.DescriptionUi.Change.Advise(lifetime, _ => UpdateContent());
      notifier.ProgressUi.Change.Advise(lifetime, _ => UpdateContent());
      notifier.IsVisibleViewPopupUi.Change.Advise(lifetime, _ => UpdateVisibility(isApplicationActiveState));
      isApplicationActiveState.IsEnabled.Change.Advise(lifetime, _ => UpdateVisibility(isApplicationActiveState));
      // After this runs, a late visibility event hits the IsDisposed check instead of showing a
      // disposed form.
      lifetime.OnTermination(Dispose);
      UpdateContent();
      UpdateVisibility(isApplicationActiveState);
    }

    /// <summary>
    /// When true, Show(myOwner) displays the popup without activating it, so the editor keeps the
    /// focus.
    /// </summary>
    protected override bool ShowWithoutActivation => true;

    private void UpdateContent()
    {
      myHeader.Text = myNotifier.HeaderUi.Value;
      myDescription.Text = myNotifier.DescriptionUi.Value;
      // ProgressBar.Value throws outside Minimum..Maximum, so the fraction is clamped to 0..1
      // before scaling. For example, 0.404 gives 40, 1.3 gives 100 and -0.2 gives 0.
      myProgress.Value = (int) System.Math.Round(System.Math.Max(0, System.Math.Min(1, myNotifier.ProgressUi.Value)) * 100);
    }

    private void UpdateVisibility([NotNull] IIsApplicationActiveState isApplicationActiveState)
    {
      if (IsDisposed)
        return;
      // The form shows only when both flags are true. The Visible checks stop repeated events from
      // calling Show or Hide again on a form already in that state.
      var show = myNotifier.IsVisibleViewPopupUi.Value && isApplicationActiveState.IsEnabled.Value;
      if (show && !Visible)
        Show(myOwner);
      else if (!show && Visible)
        Hide();
    }
  }
}
