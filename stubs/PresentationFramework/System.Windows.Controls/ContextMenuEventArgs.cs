// Stand-in for WPF's arguments of a context menu about to open (PresentationFramework; test-only WPF under Mono): the type
// its handlers take; no menu opens here.
namespace System.Windows.Controls
{
  public sealed class ContextMenuEventArgs : RoutedEventArgs
  {
    private ContextMenuEventArgs()
    {
    }
  }
}
