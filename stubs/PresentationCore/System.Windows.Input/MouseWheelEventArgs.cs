// Stand-in for WPF's arguments of a turn of the mouse's wheel over an element (PresentationCore; test-only WPF under Mono): the type that the canvas's
// handlers of input take; no input comes here.
namespace System.Windows.Input
{
  public class MouseWheelEventArgs : MouseEventArgs
  {
  }
}
