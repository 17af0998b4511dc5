// Stand-in for WPF's news of a key pressed or let go over an element (Mono has no WPF), for the tests' output only.
namespace System.Windows.Input
{
  public class KeyEventArgs : RoutedEventArgs
  {
  }
}
