// Stand-in for WPF's side of a dock panel (Mono has no WPF), for the tests' output only.
namespace System.Windows.Controls
{
  public enum Dock
  {
    Left,
    Top,
    Right,
    Bottom
  }
}
