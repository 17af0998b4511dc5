// Stand-in for WPF's toggle button (Mono has no WPF), for the tests' output only: its check is kept.
namespace System.Windows.Controls.Primitives
{
  public class ToggleButton : ContentControl
  {
    public bool? IsChecked { get; set; }
  }
}
