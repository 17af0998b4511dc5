// Stand-in for WPF's named colours (PresentationCore), those the parts name.
namespace System.Windows.Media
{
  public static class Colors
  {
    public static Color Black => Color.FromArgb(255, 0, 0, 0);
    public static Color White => Color.FromArgb(255, 255, 255, 255);
    public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    public static Color Red => Color.FromArgb(255, 255, 0, 0);
    public static Color Green => Color.FromArgb(255, 0, 128, 0);
    public static Color MistyRose => Color.FromArgb(255, 255, 228, 225);
    public static Color DarkSeaGreen => Color.FromArgb(255, 143, 188, 143);
  }
}
