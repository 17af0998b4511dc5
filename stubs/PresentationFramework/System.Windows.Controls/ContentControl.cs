// Stand-in for WPF's content control (Mono has no WPF), for the tests' output only: its content is kept.
namespace System.Windows.Controls
{
  public class ContentControl : UIElement
  {
    public object Content { get; set; }
  }
}
