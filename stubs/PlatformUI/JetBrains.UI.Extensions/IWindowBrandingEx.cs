// Stand-in for the platform's helpers of the window branding on WPF windows and WinForms forms: the product's icon and caption.
using System.Windows;
using JetBrains.Application.BuildScript.Application;
using JetBrains.UI.CrossFramework;

namespace JetBrains.UI.Extensions
{
  public static class IWindowBrandingEx
  {
    public static void SetIconAndCaption(this IWindowBranding branding, Window window, string caption)
    {
      window.Icon = branding.WindowIcon.Value.ToAvalonImageSource();
      window.Title = branding.MakeWindowCaption(caption);
    }

    /// <summary>The window's F1 opens the help topic.</summary>
    public static void SetHelpButton(JetBrains.Application.UI.Help.HelpSystem helpSystem, Window window, string helpTopicId) =>
      window.KeyDown += (sender, args) =>
      {
        if (args.Key == System.Windows.Input.Key.F1)
          helpSystem.ShowHelp(helpTopicId);
      };

    public static void SetIconAndCaption(this IWindowBranding branding, System.Windows.Forms.Form form, string caption)
    {
      if (branding.WindowIcon.Value != null)
        form.Icon = branding.WindowIcon.Value;
      form.Text = branding.MakeWindowCaption(caption);
    }
  }
}
