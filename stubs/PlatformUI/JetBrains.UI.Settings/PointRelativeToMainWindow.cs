// Stand-in for the platform's point of a window's placement, taken relative to the main window.
using System.Windows;

namespace JetBrains.UI.Settings
{
  public class PointRelativeToMainWindow
  {
    public Vector Value { get; set; }
  }
}
