// Stand-in for the platform's behaviour of a WPF window that puts it back where its automation kept it and keeps its place
// and size when it closes.
using System.Windows;

namespace JetBrains.UI.Settings
{
  public static class SaveWindowPositionBehavior
  {
    public static bool IsPositionSavedInSettings(SaveWindowPositionAutomation automation) => automation.TryGetSaved(out _);

    public static void SetValue(Window window, SaveWindowPositionAutomation automation)
    {
      if (automation.TryGetSaved(out var rect))
      {
        window.WindowStartupLocation = WindowStartupLocation.Manual;
        window.Left = rect.Left;
        window.Top = rect.Top;
        if (window.SizeToContent == SizeToContent.Manual)
        {
          window.Width = rect.Width;
          window.Height = rect.Height;
        }
      }
      window.Closing += (sender, args) =>
      {
        if (automation.OuterLifetime.IsAlive)
          automation.Save(window.RestoreBounds);
      };
    }
  }
}
