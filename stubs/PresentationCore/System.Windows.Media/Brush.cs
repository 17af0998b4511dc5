// Stand-in for WPF's brush (PresentationCore), what a WPF element is painted with.
namespace System.Windows.Media
{
  public abstract class Brush
  {
  }
}
