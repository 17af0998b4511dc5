// Stand-in for WPF's handler of a drag over an element (PresentationCore; test-only WPF under Mono).
namespace System.Windows
{
  public delegate void DragEventHandler(object sender, DragEventArgs e);
}
