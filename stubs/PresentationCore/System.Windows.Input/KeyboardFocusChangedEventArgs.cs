// Stand-in for WPF's arguments of the keyboard's focus moved (PresentationCore; test-only WPF under Mono): the type its
// handlers take; no focus moves here.
namespace System.Windows.Input
{
  public class KeyboardFocusChangedEventArgs : InputEventArgs
  {
  }
}
