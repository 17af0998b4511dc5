/*
 * Shows a modal warning that asks the user to confirm before solution-wide analysis starts, and
 * returns true only when the user presses OK. ShowWarning builds the WPF layout in code, puts it
 * in a fixed-width window, applies optional branding and then blocks in ShowDialog, owned by the
 * parent when one is given.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.Resources;
using JetBrains.UI.Components;
using JetBrains.UI.Extensions;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis
{
  internal class EnablingAnalysisWarningForm
  {
    public static bool ShowWarning(System.Windows.Forms.IWin32Window parent, IWindowBranding windowBranding)
    {
      var okButton = new Button
      {
        Content = "OK",
        Width = 80,
        IsDefault = true,
        Padding = new Thickness(2),
      };
      // Resolves the host window at click time. Setting its DialogResult to true closes the modal
      // window and makes ShowDialog return true.
      okButton.Click += (sender, args) => Window.GetWindow(okButton).DialogResult = true;

      var grid = new Grid();
      grid.AddRowChild("*", new TextBlock
      {
        Text = GetBannerString(),
        TextWrapping = TextWrapping.Wrap,
        Margin = new Thickness(10)
      });
      grid.AddRowChild("Auto", new StackPanel
      {
        Orientation = Orientation.Horizontal,
        HorizontalAlignment = HorizontalAlignment.Right,
        Margin = new Thickness(10),
        Children =
        {
          okButton,
          new FrameworkElement {Width = 8},
          new Button
          {
            Content = "Cancel",
            Width = 80,
            IsCancel = true,
            Padding = new Thickness(2)
          }
        }
      });
      // Width is fixed while height follows the content, so the wrapped banner text decides how
      // tall the dialog is.
      var wnd = new JetBrains.UI.Controls.Common.Window
      {
        WindowStartupLocation = WindowStartupLocation.CenterOwner,
        SizeToContent = SizeToContent.Height,
        Width = 450,
        Content = grid,
        Title = Strings.SolutionWideAnalysis_Text,
        ShowInTaskbar = false,
        ResizeMode = ResizeMode.NoResize
      };

      if (windowBranding != null)
        windowBranding.SetIconAndCaption(wnd, Strings.SolutionWideAnalysis_Text);

      // ShowDialog returns a nullable bool. Cancel gives false and any other close gives false or
      // null, so both map to false here.
      return parent != null ? wnd.ShowDialog(parent.Handle) == true : wnd.ShowDialog() == true;
    }

    private static string GetBannerString()
    {
      return Strings.WhenYouPressOKMelbeTraWillStartAnalyzing_Text;
    }
  }
}
