// Stand-in for the platform's product icon on a WinForms form.
using System.Windows.Forms;
using JetBrains.Application.BuildScript.Application;

namespace JetBrains.UI.Components
{
  public static class WindowBrandingIconEx
  {
    public static void SetIcon(this IWindowBranding branding, Form form)
    {
      if (branding.WindowIcon?.Value != null)
        form.Icon = branding.WindowIcon.Value;
    }
  }
}
