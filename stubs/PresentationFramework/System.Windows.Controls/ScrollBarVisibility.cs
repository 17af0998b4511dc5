// Stand-in for WPF's visibility of a scroll bar (Mono has no WPF), for the tests' output only.
namespace System.Windows.Controls
{
  public enum ScrollBarVisibility
  {
    Disabled,
    Auto,
    Hidden,
    Visible
  }
}
