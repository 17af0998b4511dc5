// Stand-in for the platform's branding of a WinForms dialog with its help: the product's icon, and the help topic shown
// when the user asks for help in the dialog.
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;

namespace JetBrains.Application.UI.Help
{
  public static class WindowBrandingHelpEx
  {
    public static void SetIconAndHelp(this IWindowBranding branding, Form form, HelpSystem helpSystem, string helpKeyword)
    {
      if (branding.WindowIcon?.Value != null)
        form.Icon = branding.WindowIcon.Value;
      form.HelpRequested += (sender, args) =>
      {
        helpSystem.ShowHelp(helpKeyword, HelpSystem.HelpKind.Web, branding.ProductDisplayName);
        args.Handled = true;
      };
    }
  }
}
