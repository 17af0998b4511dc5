// Stand-in for WPF's geometry (PresentationCore; test-only WPF under Mono): the type of the outlines that the canvas's
// objects are hit and clipped by; none is drawn here.
namespace System.Windows.Media
{
  public abstract class Geometry : Animation.Animatable
  {
  }
}
