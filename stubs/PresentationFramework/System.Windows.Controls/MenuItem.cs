// Stand-in for WPF's menu item (Mono has no WPF), for the tests' output only: code that looks up its members by
// reflection loads under Mono.
namespace System.Windows.Controls
{
  public class MenuItem : FrameworkElement
  {
  }
}
