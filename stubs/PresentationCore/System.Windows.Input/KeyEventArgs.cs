// Stand-in for WPF's news of a key pressed or let go over an element (Mono has no WPF), for the tests' output only: the
// key (no key's news comes here).
namespace System.Windows.Input
{
  public class KeyEventArgs : InputEventArgs
  {
    public Key Key { get; }
  }
}
