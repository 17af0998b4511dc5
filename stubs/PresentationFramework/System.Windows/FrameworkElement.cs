// Stand-in for WPF's framework element (Mono has no WPF), for the tests' output only: members that name it (such as the
// theming's preparing of an element) load under Mono; no element is made here.
namespace System.Windows
{
  public class FrameworkElement
  {
  }
}
