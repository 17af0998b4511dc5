// Stand-in for WPF's effect of a visual (PresentationCore; test-only WPF under Mono): the type of the shadow that the
// shadow node style's renderer gives its visual; nothing is drawn here.
namespace System.Windows.Media.Effects
{
  public abstract class Effect : Animation.Animatable
  {
  }
}
