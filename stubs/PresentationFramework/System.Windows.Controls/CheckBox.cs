// Stand-in for WPF's check box (Mono has no WPF), for the tests' output only: code that names it (such as a dialog's
// "do not show again" box) loads under Mono.
namespace System.Windows.Controls
{
  public class CheckBox : Primitives.ToggleButton
  {
  }
}
