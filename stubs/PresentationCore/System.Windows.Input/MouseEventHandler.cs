// Stand-in for WPF's handler of the mouse's news over an element (PresentationCore; test-only WPF under Mono).
namespace System.Windows.Input
{
  public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}
