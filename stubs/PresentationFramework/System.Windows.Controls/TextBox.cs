// Stand-in for WPF's text box (Mono has no WPF), for the tests' output only: the type of a view's named boxes.
namespace System.Windows.Controls
{
  public class TextBox : Control
  {
  }
}
