using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.Help;
using JetBrains.MelbeTra.Intentions.Formatting;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intentions.Formatting.View
{
  /// <summary>
  /// The dialog of the formatting settings: the view model's view, and the buttons that fire its commands to save the
  /// settings, save them into comments of the file, or cancel; the action that shows the dialog closes it on them.
  /// </summary>
  public class ConfigureFormatDialog : Window
  {
    public ConfigureFormatDialog([NotNull] ConfigureFormatViewModel viewModel, [NotNull] IWindowBranding branding,
      [NotNull] HelpSystem helpSystem)
    {
      Title = branding.MakeWindowCaption("Configure Format");
      WindowStartupLocation = WindowStartupLocation.CenterOwner;
      ShowInTaskbar = false;
      Width = 700;
      Height = 500;

      var buttons = new StackPanel {Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right};
      buttons.Children.Add(CreateButton("Save To Comments", () => viewModel.SaveToCommentsCommand.Fire(null)));
      buttons.Children.Add(CreateButton("Save", () => viewModel.SaveCommand.Fire(null), isDefault: true));
      buttons.Children.Add(CreateButton("Cancel", () => viewModel.CancelCommand.Fire(null), isCancel: true));

      var content = new DockPanel();
      DockPanel.SetDock(buttons, Dock.Bottom);
      content.Children.Add(buttons);
      content.Children.Add(new ContentPresenter {Content = viewModel});
      Content = content;

      // F1 opens the help topic of the dialog.
      CommandBindings.Add(new CommandBinding(ApplicationCommands.Help,
        (sender, args) => helpSystem.ShowHelp("Configure_Format", HelpSystem.HelpKind.Web, branding.ProductDisplayName)));
    }

    private static Button CreateButton(string text, System.Action onClick, bool isDefault = false, bool isCancel = false)
    {
      var button = new Button {Content = text, IsDefault = isDefault, IsCancel = isCancel, Margin = new Thickness(4), MinWidth = 75};
      button.Click += (sender, args) => onClick();
      return button;
    }
  }
}
