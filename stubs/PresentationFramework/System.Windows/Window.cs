// Stand-in for WPF's window (Mono has no WPF), for the tests' output only: members that name it (such as a main window's
// property of it) load under Mono; no window is made here.
namespace System.Windows
{
  public class Window : FrameworkElement
  {
  }
}
