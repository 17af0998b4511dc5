// Stand-in for WPF's arguments of text typed into an element (PresentationCore; test-only WPF under Mono): the type that the canvas's
// handlers of input take; no input comes here.
namespace System.Windows.Input
{
  public class TextCompositionEventArgs : InputEventArgs
  {
  }
}
