// Stand-in for the platform's conversions between WinForms and WPF geometry at 96 dots an inch, where a pixel is a
// WPF unit.
namespace JetBrains.Application.UI.CrossFramework
{
  public static class GeometryConversions96Ex
  {
    public static System.Windows.Rect ToAvalonRect96(this System.Drawing.Rectangle rectangle) =>
      new System.Windows.Rect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
  }
}
