// Stand-in for WPF's arguments of the mouse's news over an element (PresentationCore; test-only WPF under Mono): the type that the canvas's
// handlers of input take; no input comes here.
namespace System.Windows.Input
{
  public class MouseEventArgs : InputEventArgs
  {
  }
}
