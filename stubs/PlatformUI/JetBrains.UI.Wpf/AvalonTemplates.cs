// Stand-in for the platform's WPF templates: a banner that tells why a view shows nothing (its text).
using System.Windows;
using System.Windows.Controls;

namespace JetBrains.UI.Wpf
{
  public static class AvalonTemplates
  {
    public static FrameworkElement CreateBrokenViewCueBanner(string text) => new TextBlock {Text = text};
  }
}
