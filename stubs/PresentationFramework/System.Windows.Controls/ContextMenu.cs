// Stand-in for WPF's context menu of an element (Mono has no WPF), for the tests' output only: made here, it is never
// opened.
namespace System.Windows.Controls
{
  public class ContextMenu : Control
  {
  }
}
