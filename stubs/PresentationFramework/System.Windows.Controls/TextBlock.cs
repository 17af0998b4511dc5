// Stand-in for WPF's block of text (Mono has no WPF), for the tests' output only: its text and brush are kept.
namespace System.Windows.Controls
{
  public class TextBlock : FrameworkElement
  {
    public string Text { get; set; }

    public Media.Brush Foreground { get; set; }
  }
}
