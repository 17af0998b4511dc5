// Stand-in for WPF's arguments of a drag over an element (PresentationCore; test-only WPF under Mono): the type that the
// canvas's drop handlers take; no drag comes here.
namespace System.Windows
{
  public sealed class DragEventArgs : RoutedEventArgs
  {
    private DragEventArgs()
    {
    }
  }
}
