// Stand-in for WPF's arguments of an element's new size (PresentationFramework; test-only WPF under Mono): the type its
// handlers take; no layout pass runs here, so no size changes.
namespace System.Windows
{
  public class SizeChangedEventArgs : RoutedEventArgs
  {
  }
}
