// Stand-in for the platform's conversions between WinForms and WPF geometry at 96 dots an inch, where a pixel is a
// WPF unit.
namespace JetBrains.Application.UI.CrossFramework
{
  public static class GeometryConversions96Ex
  {
    public static System.Windows.Rect ToAvalonRect96(this System.Drawing.Rectangle rectangle) =>
      new System.Windows.Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

    public static System.Windows.Point ToAvalonPoint96(this System.Drawing.Point point) => new System.Windows.Point(point.X, point.Y);

    public static System.Drawing.Point ToWinFormsPoint96(this System.Windows.Point point) =>
      new System.Drawing.Point((int) System.Math.Round(point.X), (int) System.Math.Round(point.Y));
  }
}
