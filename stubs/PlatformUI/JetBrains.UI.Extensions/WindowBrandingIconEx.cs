// Stand-in for the platform's helper that gives a WPF window the product's icon.
using System.Windows;
using JetBrains.Application.BuildScript.Application;
using JetBrains.UI.CrossFramework;

namespace JetBrains.UI.Extensions
{
  public static class WindowBrandingIconEx
  {
    public static void SetIcon(this IWindowBranding branding, Window window) => window.Icon = branding.WindowIcon.Value.ToAvalonImageSource();
  }
}
