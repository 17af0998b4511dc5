// Stand-in for WPF's drag and drop (PresentationCore; test-only WPF under Mono): the routed event of a drag entering an
// element, told before the element's own handling; no drag comes here.
namespace System.Windows
{
  public static class DragDrop
  {
    public static readonly RoutedEvent PreviewDragEnterEvent =
      EventManager.RegisterRoutedEvent("PreviewDragEnter", RoutingStrategy.Tunnel, typeof(DragEventHandler), typeof(DragDrop));
  }
}
