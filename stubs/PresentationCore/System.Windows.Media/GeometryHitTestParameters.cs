// Stand-in for WPF's parameters of a hit test by a geometry (PresentationCore; test-only WPF under Mono): the type that
// the paths' visuals are hit tested with; no visual is hit tested here.
namespace System.Windows.Media
{
  public class GeometryHitTestParameters
  {
    private GeometryHitTestParameters()
    {
    }
  }
}
