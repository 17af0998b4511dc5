// Stand-in for WPF's user control (Mono has no WPF), for the tests' output only: a content control, as the engine's
// settings controls that the tests' WinForms forms host are.
namespace System.Windows.Controls
{
  public class UserControl : ContentControl
  {
  }
}
