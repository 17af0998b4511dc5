// Stand-in for the platform's branding of a WinForms window: the product's window icon, where the host has one.
using System.Windows.Forms;

namespace JetBrains.Application.BuildScript.Application
{
  public static class WindowBrandingEx
  {
    public static void SetIcon(this IWindowBranding branding, Form form)
    {
      var icon = branding.WindowIcon?.Value;
      if (icon != null)
        form.Icon = icon;
    }
  }
}
