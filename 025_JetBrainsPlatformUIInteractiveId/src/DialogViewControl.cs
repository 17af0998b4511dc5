using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  /// <summary>
  /// The view of a dialog of the UI automation: its content under its title, in a window that lives as long as the lifetime
  /// and sets the dialog's result to Cancel when it is closed without one.
  /// </summary>
  [View]
  public class DialogViewControl : ViewControl<BeDialog>
  {
    protected override UIElement OnRenderView(Lifetime lifetime, BeDialog dialog) =>
      new ContentControl {Content = dialog.Content, Focusable = false};

    public static Window GetDialog(Lifetime lifetime, BeDialog dialog) => GetDialog(lifetime, dialog, null);

    public static Window GetDialog(Lifetime lifetime, BeDialog dialog, ITheming theming)
    {
      var window = new Window
      {
        Title = dialog.Title ?? string.Empty,
        SizeToContent = SizeToContent.WidthAndHeight,
        ShowInTaskbar = false,
        Content = new DialogViewControl {DataContext = dialog}
      };
      theming?.PrepareFrameworkElement(window);
      window.Closed += (sender, args) =>
      {
        if (dialog.Result.Value == DialogResult.None)
          dialog.Result.Value = DialogResult.Cancel;
      };
      lifetime.OnTermination(() =>
      {
        if (window.IsLoaded) window.Close();
      });
      return window;
    }
  }
}
