// Stand-in for WPF's content control (Mono has no WPF), for the tests' output only: a control whose content is kept.
namespace System.Windows.Controls
{
  public class ContentControl : Control
  {
    public object Content { get; set; }
  }
}
