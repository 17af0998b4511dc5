// Stand-in for WPF's animatable (PresentationCore; test-only WPF under Mono): the freezable base of pens and geometries;
// nothing is animated here.
namespace System.Windows.Media.Animation
{
  public abstract class Animatable : Freezable
  {
  }
}
