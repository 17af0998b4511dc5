// Stand-in for WPF's brush of one colour (PresentationCore).
namespace System.Windows.Media
{
  public sealed class SolidColorBrush : Brush
  {
    public SolidColorBrush(Color color)
    {
      Color = color;
    }

    public Color Color { get; set; }
  }
}
