// Stand-in for WPF's handler of a context menu about to open (PresentationFramework; test-only WPF under Mono).
namespace System.Windows.Controls
{
  public delegate void ContextMenuEventHandler(object sender, ContextMenuEventArgs e);
}
