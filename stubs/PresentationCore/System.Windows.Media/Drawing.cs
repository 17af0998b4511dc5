// Stand-in for WPF's drawing (PresentationCore; test-only WPF under Mono): the type of the templates that bends and
// arrows are drawn from; none is drawn here.
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
  public abstract class Drawing : Animatable
  {
  }
}
