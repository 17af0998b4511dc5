// Stand-in for the platform's text control rectangle as a WPF one.
namespace JetBrains.TextControl.Graphics
{
  public static class RectAvalonEx
  {
    public static System.Windows.Rect ToAvalonRect(this Rect rect) => new System.Windows.Rect(rect.Left.Value, rect.Top.Value, rect.Width.Value, rect.Height.Value);
  }
}
