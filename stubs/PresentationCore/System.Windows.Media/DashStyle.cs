// Stand-in for WPF's dash style of a pen (PresentationCore; test-only WPF under Mono): which of the named styles a pen
// draws its line in; nothing is drawn here.
using System.Windows.Media.Animation;

namespace System.Windows.Media
{
  public sealed class DashStyle : Animatable
  {
    protected override Freezable CreateInstanceCore() => new DashStyle();
  }
}
