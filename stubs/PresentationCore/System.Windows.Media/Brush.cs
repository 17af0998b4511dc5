// Stand-in for WPF's brush (PresentationCore), what a WPF element is painted with.
namespace System.Windows.Media
{
  public abstract class Brush
  {
    /// <summary>How opaque the brush paints, from 0 to 1.</summary>
    public double Opacity { get; set; } = 1.0;
  }
}
