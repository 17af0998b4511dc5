// Stand-in for WPF's arguments of an input event (PresentationCore; test-only WPF under Mono): the type that a gesture is
// matched against (no input comes here).
namespace System.Windows.Input
{
  public class InputEventArgs : RoutedEventArgs
  {
  }
}
