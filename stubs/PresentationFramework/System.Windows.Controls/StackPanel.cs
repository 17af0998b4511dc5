// Stand-in for WPF's stack panel (Mono has no WPF), for the tests' output only: code that names it (such as a dialog's
// footer) loads under Mono.
namespace System.Windows.Controls
{
  public class StackPanel : Panel
  {
    public Orientation Orientation { get; set; }
  }
}
