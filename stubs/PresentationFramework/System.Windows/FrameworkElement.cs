// Stand-in for WPF's framework element (Mono has no WPF), for the tests' output only: members that name it (such as the
// theming's preparing of an element) load under Mono; an element (of the UI elements) that draws nothing,
// with its tag and context menu.
namespace System.Windows
{
  public class FrameworkElement : UIElement
  {
    public object Tag { get; set; }

    public Controls.ContextMenu ContextMenu { get; set; }
  }
}
