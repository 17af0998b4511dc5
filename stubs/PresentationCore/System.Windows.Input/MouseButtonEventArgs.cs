// Stand-in for WPF's news of a mouse button over an element (Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public class MouseButtonEventArgs : MouseEventArgs
  {
  }
}
