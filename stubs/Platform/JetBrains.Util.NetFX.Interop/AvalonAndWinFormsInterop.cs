// Stand-in for the platform's conversions between WPF's and WinForms' geometry: a WinForms rectangle in physical pixels,
// a point in physical pixels as a WinForms point.
namespace JetBrains.Util.NetFX.Interop
{
  public static class AvalonAndWinFormsInterop
  {
    public static JetBrains.Util.Media.JetPhysicalRect ToJetPhysicalRect(System.Drawing.Rectangle rectangle) =>
      new JetBrains.Util.Media.JetPhysicalRect(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);

    public static System.Drawing.Point ToWinFormsPoint(JetBrains.Util.Media.JetPhysicalPoint point) => new System.Drawing.Point(point.X, point.Y);
  }
}
