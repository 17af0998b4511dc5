// Stand-in for WPF's panel (Mono has no WPF), for the tests' output only: code that names it loads under Mono; no panel
// is made here.
namespace System.Windows.Controls
{
  public class Panel : UIElement
  {
  }
}
